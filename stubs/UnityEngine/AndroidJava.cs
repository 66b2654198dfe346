// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject bridge to Java plugins: a Java class name
// maps to a registered .NET stand-in object, and Call/GetStatic reach its method or member of the
// same name. A class with no stand-in registered answers nothing (default values).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Func<object[], object>> s_Plugins = new Dictionary<string, Func<object[], object>>();
		/// <summary>Registers the stand-in created for a Java class name.</summary>
		public static void RegisterPlugin(string ClassName, Func<object[], object> Create) { s_Plugins[ClassName] = Create; }

		readonly object m_Target;
		public string ClassName { get; private set; }
		internal AndroidJavaObject(object Target, string Name) { m_Target = Target; ClassName = Name; }
		public AndroidJavaObject(string Name, params object[] Args)
		{
			ClassName = Name;
			Func<object[], object> Create;
			if (s_Plugins.TryGetValue(Name, out Create)) m_Target = Create(Args);
			else Debug.LogWarning("No Java plugin " + Name);
		}

		object Invoke(string Method, object[] Args)
		{
			if (m_Target == null) return null;
			MethodInfo M = m_Target.GetType().GetMethod(Method);
			return M == null ? null : M.Invoke(m_Target, Args);
		}
		public void Call(string Method, params object[] Args) { Invoke(Method, Args); }
		public T Call<T>(string Method, params object[] Args) { object R = Invoke(Method, Args); return R == null ? default(T) : (T)R; }
		public void CallStatic(string Method, params object[] Args) { Invoke(Method, Args); }
		public T CallStatic<T>(string Method, params object[] Args) { return Call<T>(Method, Args); }
		public T GetStatic<T>(string Field)
		{
			if (m_Target == null) return default(T);
			PropertyInfo P = m_Target.GetType().GetProperty(Field);
			object V = P != null ? P.GetValue(m_Target) : m_Target.GetType().GetField(Field)?.GetValue(m_Target);
			if (typeof(T) == typeof(AndroidJavaObject) && V != null && !(V is AndroidJavaObject)) V = new AndroidJavaObject(V, Field);
			return V == null ? default(T) : (T)V;
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string Name) : base(Name) { }
	}
}
