/*
 * Per-type registry that maps integer class IDs to prototype objects, so instances can be built
 * from an ID alone. Every static method works on one shared instance per T. RegisterClass keeps
 * the first prototype for each ID and refuses duplicates. Create builds a new instance of the
 * prototype's runtime type. GetProxyObject lazily builds one shared instance per ID and caches it.
 * IntKeyComparer makes lookups match on the int value.
 */
using System;
using System.Collections.Generic;
namespace Peldevio
{
    public class IntKey
    {
        public IntKey(int Value)
        {
            Key = Value;
        }

        public int Key { get; set; }
    }

    public class IntKeyComparer : IEqualityComparer<IntKey>
    {
        public IntKeyComparer()
        {
        }
        
        public bool Equals(IntKey x, IntKey y)
        {
            return x.Key == y.Key;
        }
        
        public int GetHashCode(IntKey Obj)
        {
            return Obj.Key.GetHashCode();
        }
    }

    public class ClassLibrary<T>
    {
        Dictionary<IntKey, T> m_ClassIDContainer = new Dictionary<IntKey, T>(new IntKeyComparer());
        Dictionary<IntKey, T> m_ProxyContainer = new Dictionary<IntKey, T>(new IntKeyComparer());

        public ClassLibrary()
        {
        }

        private static ClassLibrary<T> s_Instance = new ClassLibrary<T>();
        
        public static ClassLibrary<T> GetInstance()
        {
            return s_Instance;
        }
    
        public static IntKey CastToKey(int Value)
        {
			return new IntKey(Value);
        }

        public static bool RegisterClass(int ID, T Object)
        {
            if (HasClass(ID))
            {
                return false;
            }

            s_Instance.m_ClassIDContainer.Add(CastToKey(ID), Object);

            return true;
        }

        public static bool HasClass(int ID)
        {
            return s_Instance.m_ClassIDContainer.ContainsKey(CastToKey(ID));
        }

        public static T Create(int ID)
        {
            if (HasClass(ID))
            {
                // Builds through the prototype's runtime type and its parameterless constructor,
                // so the registered object itself is not returned; an unknown ID logs an error and
                // returns default(T).
                return (T) Activator.CreateInstance(s_Instance.m_ClassIDContainer[CastToKey(ID)].GetType());
            }

            PeldevioDebug.Error("ClassLibrary", "Class id not found, id " + ID);
            return default(T);
        }

        public static T GetProxyObject(int ID)
        {

            if (HasClass(ID))
            {
                T Proxy;
                // The first call for an ID creates and stores the proxy, and later calls return
                // that same object; an unregistered ID returns default(T) without logging.
                if (!s_Instance.m_ProxyContainer.TryGetValue((new IntKey(ID)), out Proxy))
                {
                    Proxy = (T)Activator.CreateInstance(s_Instance.m_ClassIDContainer[CastToKey(ID)].GetType());
                    s_Instance.m_ProxyContainer.Add(CastToKey(ID), Proxy);
                }
                return Proxy;
            }
            return default(T);
        }
    };
}
