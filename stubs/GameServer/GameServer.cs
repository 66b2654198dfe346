// Stand-in for the game's server (login, lobby, gateway and the servers behind the client components),
// which is not part of this repository: accounts, characters and player entities, kept in memory for one run.
// Its console takes "day": the server's clock moves a day on (a next day's login, with its login day and gift).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EntityLibrary;
using Peldevio;

namespace GameServer
{
	/// <summary>An account's character: its name, look and values.</summary>
	public class Character
	{
		public ulong m_PlayerID;
		public string m_Name;
		public ushort m_Hair;
		public ushort m_Face;
		public ushort m_Head;
		public ushort m_Body;
		public ushort m_Weapon;
		public byte m_Level;
		public uint m_Exp;
		public byte m_Energy;
		public uint m_Money;
		public uint m_Gem;
		/// <summary>The function items in the fight slots 1 to 3, and how many of each.</summary>
		public ushort[] m_FunctionItem = new ushort[3];
		public byte[] m_FunctionItemAmount = new byte[3];
	}

	public class Program
	{
		/// <summary>
		/// Every message of every connection is handled under this lock, so the accounts, the characters
		/// and the shared event proxies of ClassLibrary&lt;EntityEvent&gt; see one thread at a time.
		/// </summary>
		public static readonly object s_Lock = new object();

		/// <summary>Account to password; null for accounts made by a token login.</summary>
		public static Dictionary<string, string> s_Accounts = new Dictionary<string, string>();
		public static Dictionary<string, Character> s_Characters = new Dictionary<string, Character>();
		static ulong s_NextPlayerID = 1000;

		public static void Main(string[] Args)
		{
			if (Args.Length < 1)
			{
				Console.WriteLine("usage: GameServer <port> [table folder, default start/AssetBundles/TableDatabase.assetbundle]");
				return;
			}
			PeldevioDebug.OnLog += (Level, Scope, Text) => Console.WriteLine("[" + Level + " " + Scope + "] " + Text);
			Initialization.Init();

			int Port = int.Parse(Args[0]);
			string TableFolder = Args.Length > 1 ? Args[1] : Path.Combine(FindRepoRoot(), "start", "AssetBundles", "TableDatabase.assetbundle");
			LoadTables(TableFolder);

			TcpListener Listener = new TcpListener(IPAddress.Loopback, Port);
			Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			Listener.Start();
			Console.WriteLine("listening on 127.0.0.1:" + Port);
			// The console: a line "day" moves the server's clock a day on, so the next login is on a new day.
			Thread Operator = new Thread(() =>
			{
				string Line;
				while ((Line = Console.ReadLine()) != null)
					if (Line.Trim() == "day")
						lock (s_Lock) TownAnswers.NextDay();
			});
			Operator.IsBackground = true;
			Operator.Start();
			for (int Number = 1; ; Number++)
			{
				Session Sess = new Session(Listener.AcceptSocket(), Number);
				Thread Worker = new Thread(Sess.Run);
				Worker.IsBackground = true;
				Worker.Start();
			}
		}

		/// <summary>The folder holding Game.sln, above the program's output folder.</summary>
		public static string FindRepoRoot()
		{
			DirectoryInfo Dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (Dir != null && !File.Exists(Path.Combine(Dir.FullName, "Game.sln")))
				Dir = Dir.Parent;
			return Dir != null ? Dir.FullName : Directory.GetCurrentDirectory();
		}

		/// <summary>Each table of TableManager from Folder/Name.bytes; without one, the values below fall back to plain ones.</summary>
		public static void LoadTables(string Folder)
		{
			foreach (MethodInfo Load in typeof(TableManager).GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (!Load.Name.StartsWith("Load") || !Load.Name.EndsWith("Table")) continue;
				string Name = Load.Name[4..^5], FilePath = Path.Combine(Folder, Name + ".bytes");
				if (!File.Exists(FilePath))
					Console.WriteLine("table " + Name + ": " + FilePath + " is missing, plain values are used");
				else
					Console.WriteLine("table " + Name + ": " + ((bool)Load.Invoke(null, new object[] { new MemoryStream(File.ReadAllBytes(FilePath)) })
						? "loaded from " + FilePath : FilePath + " failed to load"));
			}
		}

		// Starting values: Parameter row 1 and the PlayerAttribute row of the level, else plain values.
		public static ushort BaseHP()
		{
			Parameter Param = TableManager.GetParameterData();
			return Param != null ? Param.PlayerBaseHp : (ushort)100;
		}

		public static ushort BaseAttack()
		{
			Parameter Param = TableManager.GetParameterData();
			return Param != null ? Param.PlayerBaseAttack : (ushort)10;
		}

		public static ushort NoteCount()
		{
			Parameter Param = TableManager.GetParameterData();
			return Param != null ? Param.DefaultNoteCount : (ushort)30;
		}

		public static byte MaxEnergy(byte Level)
		{
			PlayerAttribute Attr = TableManager.GetPlayerAttribute(Level);
			return Attr != null ? (byte)Attr.MaxEnergy : (byte)20;
		}

		public static Character NewCharacter(string Name, ushort Hair, ushort Face, ushort Head, ushort Body, ushort Weapon)
		{
			Parameter Param = TableManager.GetParameterData();
			Character Char = new Character();
			Char.m_PlayerID = s_NextPlayerID++;
			Char.m_Name = Name;
			Char.m_Hair = Hair;
			Char.m_Face = Face;
			Char.m_Head = Head;
			Char.m_Body = Body;
			Char.m_Weapon = Weapon;
			Char.m_Level = 1;
			Char.m_Exp = Param != null ? Param.CharacterDefaultExp : 0u;
			Char.m_Energy = MaxEnergy(1);
			Char.m_Money = Param != null ? Param.CharacterDefaultMoney : 0u;
			Char.m_Gem = 0;
			// Parameter's default items go into the first two fight slots.
			if (Param != null)
			{
				Char.m_FunctionItem[0] = Param.CharacterDefaultItemID1;
				Char.m_FunctionItemAmount[0] = (byte)Param.CharacterDefaultItemNumber1;
				Char.m_FunctionItem[1] = Param.CharacterDefaultItemID2;
				Char.m_FunctionItemAmount[1] = (byte)Param.CharacterDefaultItemNumber2;
			}
			return Char;
		}
	}
}
