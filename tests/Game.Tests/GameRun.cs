using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using EntityLibrary;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A built program of the repository run as its user runs it: lines typed in, lines read out.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        readonly Process m_Process;
        readonly BlockingCollection<string> m_Out = new BlockingCollection<string>();
        public readonly List<string> Log = new List<string>();

        public ProgramRun(string Project, params string[] Args)
        {
            string Dll = Path.Combine(GameRun.Root, Project, "bin", GameRun.Configuration, "net10.0", Path.GetFileName(Project) + ".dll");
            if (Project == "start") Dll = Path.Combine(GameRun.Root, "start", "bin", GameRun.Configuration, "net10.0", "Start.dll");
            ProcessStartInfo Info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = GameRun.Root };
            Info.ArgumentList.Add(Dll);
            foreach (string A in Args) Info.ArgumentList.Add(A);
            m_Process = Process.Start(Info);
            m_Process.OutputDataReceived += (S, E) => { if (E.Data != null) { lock (Log) Log.Add(E.Data); m_Out.Add(E.Data); } };
            m_Process.ErrorDataReceived += (S, E) => { if (E.Data != null) lock (Log) Log.Add(E.Data); };
            m_Process.BeginOutputReadLine();
            m_Process.BeginErrorReadLine();
        }

        public void Send(string Line) { m_Process.StandardInput.WriteLine(Line); m_Process.StandardInput.Flush(); }

        /// <summary>The next line written, within the time.</summary>
        public string Next(int Milliseconds = 20000)
        {
            string Line;
            if (!m_Out.TryTake(out Line, Milliseconds)) throw new TimeoutException("no output; log:\n" + string.Join("\n", LogLines()));
            return Line;
        }

        /// <summary>Waits until a written line contains the text, and returns it.</summary>
        public string WaitLine(string Text, int Milliseconds = 20000)
        {
            Stopwatch Clock = Stopwatch.StartNew();
            while (true)
            {
                string Line = Next(Math.Max(1, Milliseconds - (int)Clock.ElapsedMilliseconds));
                if (Line.Contains(Text)) return Line;
            }
        }

        public string[] LogLines() { lock (Log) return Log.ToArray(); }

        /// <summary>Waits until a line of the whole log, read or not, contains the text.</summary>
        public void WaitLogged(string Text, int Milliseconds = 20000)
        {
            Stopwatch Clock = Stopwatch.StartNew();
            while (!Array.Exists(LogLines(), Line => Line.Contains(Text)))
            {
                if (Clock.ElapsedMilliseconds > Milliseconds) throw new TimeoutException("not logged: " + Text + "\n" + string.Join("\n", LogLines()));
                Thread.Sleep(100);
            }
        }
        public bool HasExited { get { return m_Process.WaitForExit(5000); } }

        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!m_Process.HasExited) m_Process.Kill();
            m_Process.Dispose();
        }
        bool m_Disposed;
    }

    /// <summary>
    /// The game server and sign-in stand-ins on free loopback ports, and the game's start program with its own
    /// data folder (its config pointing at that port, its own PlayerPrefs) and the sign-in stand-in's address.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public static readonly string Root = GameServer.Program.FindRepoRoot();
        public static readonly string Configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent.Name;
        public ProgramRun Server;
        readonly ProgramRun m_SignIn;
        readonly int m_SignInPort = FreePort();
        public readonly string DataPath;
        public ProgramRun Game;
        readonly int m_Port;

        /// <summary>The shipped tables, loaded once into this process's TableManager.</summary>
        public static void LoadTables()
        {
            lock (Root)
            {
                if (!s_TablesLoaded)
                    GameServer.Program.LoadTables(Path.Combine(Root, "start", "AssetBundles", "TableDatabase.assetbundle"));
                s_TablesLoaded = true;
            }
        }
        static bool s_TablesLoaded;

        /// <summary>The questions of the server's questions.tsv by their text: the server asks them in file order.</summary>
        public static readonly Dictionary<string, Question> Questions = File.ReadAllLines(Path.Combine(Root, "stubs", "GameServer", "questions.tsv"))
            .Skip(1).Where(Line => Line != string.Empty).Select(Line => Line.Split('\t')).Select(Row => new Question
            {
                Number = uint.Parse(Row[0]), MapID = uint.Parse(Row[1]), QuestType = uint.Parse(Row[2]), QuestionText = Row[3],
                Selection1 = Row[4], Selection2 = Row[5], Selection3 = Row[6], Selection4 = Row[7], Answer = uint.Parse(Row[8]),
                Question1 = Row[9], Question2 = Row[10], Question3 = Row[11], Question4 = Row[12]
            }).ToDictionary(Q => Q.QuestionText);

        public static int FreePort()
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        public GameRun()
        {
            m_Port = FreePort();
            StartServer();
            m_SignIn = new ProgramRun("stubs/SignIn", m_SignInPort.ToString());
            m_SignIn.WaitLine("listening");
            string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            DataPath = Path.Combine(Folder, "Data");
            CopyFolder(Path.Combine(Root, "start", "Data", "Resources"), Path.Combine(DataPath, "Resources"));
            foreach (string Config in Directory.GetFiles(Path.Combine(DataPath, "Resources"), "*.txt", SearchOption.AllDirectories))
                File.WriteAllText(Config, File.ReadAllText(Config).Replace("Port=\"7000\"", "Port=\"" + m_Port + "\""));
            Directory.CreateSymbolicLink(Path.Combine(Folder, "AssetBundles"), Path.Combine(Root, "start", "AssetBundles"));
        }

        /// <summary>The game server stand-in on this run's port (again, after StopServer).</summary>
        public void StartServer()
        {
            Server = new ProgramRun("stubs/GameServer", m_Port.ToString());
            Server.WaitLine("listening");
        }

        public void StopServer() { Server.Dispose(); }

        /// <summary>Types a line, then waits until the game logs a line with the text in answer.</summary>
        public void SendAndWaitLog(string Command, string Text, int Milliseconds = 20000)
        {
            int From = Game.LogLines().Length;
            Game.Send(Command);
            Stopwatch Clock = Stopwatch.StartNew();
            while (!Array.Exists(Game.LogLines()[From..], Line => Line.Contains(Text)))
            {
                if (Clock.ElapsedMilliseconds > Milliseconds) throw new TimeoutException("not logged: " + Text);
                Thread.Sleep(100);
            }
        }

        static void CopyFolder(string From, string To)
        {
            Directory.CreateDirectory(To);
            foreach (string F in Directory.GetFiles(From)) File.Copy(F, Path.Combine(To, Path.GetFileName(F)));
            foreach (string D in Directory.GetDirectories(From)) CopyFolder(D, Path.Combine(To, Path.GetFileName(D)));
        }

        /// <summary>Starts the game and taps through the opening's logos until a screen shows.</summary>
        public ProgramRun Start(params string[] Settings)
        {
            if (Game != null) Game.Dispose();
            List<string> Args = new List<string> { "--data", DataPath, "--signin", "http://127.0.0.1:" + m_SignInPort + "/" };
            Args.AddRange(Settings);
            Game = new ProgramRun("start", Args.ToArray());
            Stopwatch Clock = Stopwatch.StartNew();
            while (Show().Count == 0)
            {
                if (Clock.ElapsedMilliseconds > 30000) throw new TimeoutException("no screen after the opening");
                Game.Send("key Space");
                Thread.Sleep(300);
            }
            return Game;
        }

        /// <summary>What the screen's lines of the key show, in order.</summary>
        public static List<string> Values(List<string> Screen, string Key)
        {
            return Screen.Where(Line => Line.StartsWith(Key + ": ")).Select(Line => Line.Substring(Key.Length + 2)).ToList();
        }

        /// <summary>What the screen's first line of the key shows (null if none has it).</summary>
        public static string Value(List<string> Screen, string Key) { return Values(Screen, Key).FirstOrDefault(); }

        /// <summary>Repeats `show` until a line has the key and (when given) the text; the screen's lines.</summary>
        public List<string> WaitShow(string Key, string Text = "", int Milliseconds = 20000)
        {
            Stopwatch Clock = Stopwatch.StartNew();
            while (true)
            {
                List<string> Screen = Show();
                foreach (string Line in Screen)
                    if (Line.StartsWith(Key + ":") && Line.Contains(Text)) return Screen;
                if (Clock.ElapsedMilliseconds > Milliseconds)
                    throw new TimeoutException(Key + " " + Text + " not on screen:\n" + string.Join("\n", Screen) + "\nlog:\n" + string.Join("\n", Game.LogLines()));
                Thread.Sleep(300);
            }
        }

        public List<string> Show()
        {
            Game.Send("show");
            List<string> Screen = new List<string>();
            for (string Line = Game.Next(); Line != "--"; Line = Game.Next()) Screen.Add(Line);
            return Screen;
        }

        /// <summary>Logs in on the login screen with the account and its password secret1, which the sign-in stand-in is
        /// told first (a Player makes the account on the game server alone); the town shows.</summary>
        public void LogIn(string Account, string Name = "")
        {
            using (HttpClient Http = new HttpClient())
                Http.PostAsync("http://127.0.0.1:" + m_SignInPort + "/user/create", new FormUrlEncodedContent(new Dictionary<string, string>
                    { { "email", Account }, { "password", "secret1" }, { "repassword", "secret1" } })).Wait();
            Start();
            TypeLogin(Account, "secret1");
            WaitShow("PlayerNameLabel", Name);
        }

        /// <summary>On the login screen, the account and password typed in and Enter tapped.</summary>
        public void TypeLogin(string Account, string Password)
        {
            WaitShow("LoginUIPanel.AccountInput");
            Game.Send("type LoginUIPanel.AccountInput " + Account);
            Game.Send("type LoginUIPanel.PasswordInput " + Password);
            Game.Send("click LoginUIPanel.EnterButton");
        }

        /// <summary>Taps the object once it is on screen, as a panel sliding in takes a moment.</summary>
        public void Tap(string Key)
        {
            Stopwatch Clock = Stopwatch.StartNew();
            for (int From = Game.LogLines().Length; ; From = Game.LogLines().Length)
            {
                Game.Send("click " + Key);
                Show();
                if (!Array.Exists(Game.LogLines()[From..], Line => Line == "not on screen: " + Key)) return;
                if (Clock.ElapsedMilliseconds > 5000) throw new TimeoutException("not on screen: " + Key);
                Thread.Sleep(100);
            }
        }

        /// <summary>From the login screen, the sign-up screen filled in and confirmed.</summary>
        public void SignUp(string Email, string Password, string Retyped)
        {
            WaitShow("LoginUIPanel.AccountInput");
            SendAndWaitLog("click LoginUIPanel.SignUpButton", "LoginStage : OnLeave");
            Thread.Sleep(500);
            Game.Send("type CreateIDUIPanel.EmailInput " + Email);
            Game.Send("type CreateIDUIPanel.PasswordInput " + Password);
            Game.Send("type CreateIDUIPanel.RetypePasswordInput " + Retyped);
            Game.Send("click CreateIDUIPanel.ConfirmButton");
        }

        /// <summary>Starts the game with the settings, signs up an account (password secret1) on the sign-up screen and
        /// creates a character: the game reaches the town.</summary>
        public void SignUpAndCreate(string Email, string Name, params string[] Settings)
        {
            Start(Settings);
            SignUp(Email, "secret1", "secret1");
            CreateCharacter(Name);
            WaitShow("PlayerNameLabel", Name);
        }

        /// <summary>On the character screen, the name typed in and Confirm tapped.</summary>
        public void CreateCharacter(string Name)
        {
            WaitShow("Attire.Value");
            Game.Send("type Name.NameInput " + Name);
            Game.Send("click MenuPanel.ConfirmButton");
        }

        /// <summary>Reaches the town with the debug flags on; the console, refused at first, is enabled by eleven taps
        /// on the town's show-log button.</summary>
        public void TownConsole(string Email, string Name)
        {
            SignUpAndCreate(Email, Name, "--debug", "true");
            Game.Send("console town money 100");
            Assert.Contains("the debug console is not enabled", Show());
            for (int i = 0; i < 11; i++)
                Game.Send("click DebugTownPanel.ShowLogBtn");
        }

        /// <summary>The town carousel's towns, in order.</summary>
        static readonly string[] s_Towns = { "AdventureTown", "PKTown", "HeroTown", "HonorTown", "CommunityTown", "SystemTown" };

        /// <summary>Drags the town carousel one town a drag to the town; the screen once its name shows.</summary>
        public List<string> GoToTown(string Town)
        {
            List<string> Screen = WaitShow("TownNameSlicedSprite");
            for (int At = Array.IndexOf(s_Towns, Value(Screen, "TownNameSlicedSprite").Trim('[', ']')), To = Array.IndexOf(s_Towns, Town); At != To; )
            {
                Game.Send("drag FarUIPanel.TownSlicedSprite1 " + (To > At ? -100 : 100) + ",0");
                At += Math.Sign(To - At);
                Screen = WaitShow("TownNameSlicedSprite", "[" + s_Towns[At] + "]");
            }
            return Screen;
        }

        /// <summary>Repeats `show` until the screen holds the line itself (a number may begin another one).</summary>
        public List<string> WaitLine(string Line)
        {
            for (int i = 0; i < 60; i++)
            {
                List<string> Screen = WaitShow(Line.Substring(0, Line.IndexOf(':')));
                if (Screen.Contains(Line)) return Screen;
                Thread.Sleep(300);
            }
            throw new TimeoutException(Line + " not on screen");
        }

        /// <summary>A town button of the bottom menu (town three's: the bag or the store); the window's key shows once it has slid in.</summary>
        public void Open(string Button, string Key)
        {
            Game.Send("click MainMenuBRPanel." + Button);
            WaitShow(Key);
        }

        /// <summary>From town three, the store's weapons, the Iron Sword among them.</summary>
        public void StoreWeapons()
        {
            Open("Button2", "BuyWindowsPanel.BuyMoneyLabel");
            Game.Send("click BuyWindowsPanel.WeaponTab");
            WaitShow("BuyUIPanel.Name", "Iron Sword");
        }

        /// <summary>In the bag, the weapon slot, then the bought Iron Sword tapped to wear it.</summary>
        public void WearIronSword()
        {
            Game.Send("click BagWindowsPanel.WeaponSlot");
            WaitShow("BagUIPanel.Icon", "[HM01_AT0103T01]");
            Game.Send("click BagUIPanel.1");
        }

        /// <summary>Repeats `show` until a line under the prefix shows the text, as an answer panel slides in; the line's key.</summary>
        string KeyOf(string Prefix, string Text)
        {
            for (Stopwatch Clock = Stopwatch.StartNew(); Clock.ElapsedMilliseconds < 20000; Thread.Sleep(300))
            {
                string Line = Show().Find(Each => Each.StartsWith(Prefix) && Each.EndsWith(": " + Text));
                if (Line != null) return Line.Split(':')[0];
            }
            throw new TimeoutException(Prefix + " " + Text + " not on screen");
        }

        /// <summary>Answers the fight's question on screen, rightly or (a swapped pair, the other option) wrongly, as a player
        /// taps, on the level fight's panel or the PK duel's.</summary>
        public void Answer(List<string> Screen, bool Right, string Panel = "FightingUIPanel.")
        {
            Question Q = Questions[Value(Screen, "QuestionsLabel")];
            string[] Options = { Q.Selection1, Q.Selection2, Q.Selection3, Q.Selection4 };
            string Digits = Q.Answer.ToString();
            if (!Right && Q.QuestType >= 2)
                Digits = Digits.Substring(1, 1) + Digits.Substring(0, 1) + Digits.Substring(2);
            if (Q.QuestType == 0)
                Tap(Panel + ((Q.Answer == 1) == Right ? "Yes" : "No"));
            else if (Q.QuestType == 1)
                Game.Send("click " + Panel + "Answer" + KeyOf(Panel + "AnsLabel", Right ? Options[Q.Answer - 1] : Options[Q.Answer % 4])[^1]);
            else
            {
                // The options' places on screen (the panel shuffles them), all read before the first tap; a match links
                // the pair of the bottom-right option (Right4) first.
                string Side = Panel + (Q.QuestType == 2 ? "Right" : "Sort");
                string[] Keys = Digits.Select(Digit => KeyOf(Side, Options[Digit - '1'])).ToArray();
                foreach (int n in Enumerable.Range(0, 4).OrderBy(n => Q.QuestType == 2 && Keys[n][Side.Length] != '4'))
                {
                    if (Q.QuestType == 2)
                        Game.Send("click " + Panel + "Left" + (n + 1));
                    Game.Send("click " + Side + Keys[n][Side.Length]);
                }
            }
        }

        public void Dispose()
        {
            if (Game != null) Game.Dispose();
            Server.Dispose();
            m_SignIn.Dispose();
        }
    }
}
