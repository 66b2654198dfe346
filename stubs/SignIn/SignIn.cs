// Stand-in for the web-account sign-in service that ServerProtocolImpl posts to (login version ELVCOOLGW),
// which is not part of this repository: user/create and user/login take the form fields email, password
// (and repassword) and answer JSON with errorCode (0 on success) and, on success, tokenCode, the token the
// game server takes as the account: here the account's e-mail. Accounts are kept in memory for one run.
// Run: SignIn <port>; it listens on http://127.0.0.1:<port>/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;
using EntityLibrary;

namespace SignIn
{
	public class Program
	{
		// errorCode of a failed login, as LoginStage.OnServerReceiveUserLogin reads it.
		const int LOGIN_WRONG_PASSWORD = 1;
		const int LOGIN_NO_ACCOUNT = 2;

		/// <summary>E-mail to password.</summary>
		static readonly Dictionary<string, string> s_Accounts = new Dictionary<string, string>();

		public static void Main(string[] Args)
		{
			HttpListener Listener = new HttpListener();
			Listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(Args[0]) + "/");
			Listener.Start();
			Console.WriteLine("listening on 127.0.0.1:" + Args[0]);
			while (true)
			{
				HttpListenerContext Context = Listener.GetContext();
				string Path = Context.Request.Url.AbsolutePath;
				NameValueCollection Form = HttpUtility.ParseQueryString(new StreamReader(Context.Request.InputStream).ReadToEnd());
				string Email = Form["email"] ?? "";
				string Reply;
				if (Path == "/user/create") Reply = Create(Email, Form["password"], Form["repassword"]);
				else if (Path == "/user/login") Reply = Login(Email, Form["password"]);
				else { Context.Response.StatusCode = 404; Context.Response.Close(); continue; }
				Console.WriteLine(Path + " " + Email + ": " + Reply);
				byte[] Body = Encoding.UTF8.GetBytes(Reply);
				Context.Response.ContentType = "application/json";
				Context.Response.OutputStream.Write(Body, 0, Body.Length);
				Context.Response.Close();
			}
		}

		static string Answer(int ErrorCode, string Token)
		{
			Dictionary<string, object> Reply = new Dictionary<string, object> { { "errorCode", ErrorCode } };
			if (Token != null) Reply["tokenCode"] = Token;
			return JsonSerializer.Serialize(Reply);
		}

		static string Create(string Email, string Password, string Repassword)
		{
			if (Email.IndexOf('@') < 1) return Answer((int)ESignUpServerErrorCode.SUSEC_INVALID_EMAIL, null);
			if (Password != Repassword) return Answer((int)ESignUpServerErrorCode.SUSEC_UNMATCH_PASSWORD, null);
			if (s_Accounts.ContainsKey(Email)) return Answer((int)ESignUpServerErrorCode.SUSEC_REPEAT_MAIL, null);
			s_Accounts[Email] = Password;
			return Answer((int)ESignUpServerErrorCode.SUSEC_SUCCESSFUL, Email);
		}

		static string Login(string Email, string Password)
		{
			string Stored;
			if (!s_Accounts.TryGetValue(Email, out Stored)) return Answer(LOGIN_NO_ACCOUNT, null);
			if (Stored != Password) return Answer(LOGIN_WRONG_PASSWORD, null);
			return Answer(0, Email);
		}
	}
}
