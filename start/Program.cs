// The start program: it does the Unity player's part for the game's scripts. It builds the first
// scene, runs frames in real time until told to quit, and is driven by typed lines instead of a
// screen and touches:
//   click KEY [N]    a touch on the object whose event key ("Panel.Object") is KEY (the Nth such object), refused when
//                    it or its panel is there but not on screen (inactive, moved 5000 units aside or faded out)
//   type KEY TEXT    that input's text, as typed and confirmed
//   show             the text of every label and input, the image of every sprite and the value of every slider that a touch could reach, with its key
//   key NAME         a key pressed (Space passes the opening logos, Escape is the back key)
//   drag KEY DX,DY   a finger moved across the object
//   hold KEY         a long press on the object
//   facebook USER    the login screen's Facebook button tapped, and the Facebook login answered as USER
//   console LINE     a line typed into the debug console (once a debug button has enabled it)
//   gui TEXT         the immediate-mode GUI button of that text tapped (the test scenes' buttons)
//   quit
// Settings: --data DIR (the player's data folder, default start/Data), --login ELVMOGU|ELVCOOLGW|ELV_ALVIRO (default MainConfig's own),
// --signin URL (the web sign-in service's address in place of the code's fixed one, default http://127.0.0.1:7200/), --facebook true
// (MainConfig's m_FacebookLogin), --debug true (MainConfig's debug flags: the show-log button, the quick-input
// account button, the version name), --scene TestAudio|TestFX[:NAME] (that test scene instead of the first one,
// its script playing the sound or effect NAME), --country ECV_CHINA|ECV_TAIWAN (MainConfig's m_CountryVersion),
// --platform Android (the player's platform, default WindowsPlayer; an Android player reads its asset bundles from the
// assets folder of its data folder, as from the APK). --train FILE (the tutorial's commands, a JSON list of CTrainCommand, on the first scene's
// TrainCommandPrefab; without it the list holds the one command that finishes the tutorial, which so ends as it starts). The AlviRo and payment plugin stand-ins are registered for the Java bridge.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
	/// <summary>A finger held down: the object and when it is lifted.</summary>
	static GameObject s_Held;
	static float s_ReleaseAt;

	public static int Main(string[] Args)
	{
		string DataPath = Path.Combine("start", "Data");
		ELoginVersion? Login = null;
		bool FacebookLogin = false;
		string SignIn = "http://127.0.0.1:7200/";
		bool DebugFlags = false;
		string Scene = null;
		Client.ECountryVersion Country = Client.ECountryVersion.ECV_CHINA;
		string TrainFile = null;
		for (int i = 0; i + 1 < Args.Length; i += 2)
		{
			if (Args[i] == "--data") DataPath = Args[i + 1];
			else if (Args[i] == "--login") Login = (ELoginVersion)Enum.Parse(typeof(ELoginVersion), Args[i + 1]);
			else if (Args[i] == "--signin") SignIn = Args[i + 1];
			else if (Args[i] == "--facebook") FacebookLogin = bool.Parse(Args[i + 1]);
			else if (Args[i] == "--debug") DebugFlags = bool.Parse(Args[i + 1]);
			else if (Args[i] == "--scene") Scene = Args[i + 1];
			else if (Args[i] == "--country") Country = (Client.ECountryVersion)Enum.Parse(typeof(Client.ECountryVersion), Args[i + 1]);
			else if (Args[i] == "--platform") Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Args[i + 1]);
			else if (Args[i] == "--train") TrainFile = Args[i + 1];
		}
		Application.dataPath = Path.GetFullPath(DataPath);
		WWW.Redirects[(string)typeof(ServerProtocolImpl).GetField("BASEURL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)] = SignIn;
		PlayerLoop.PanelOf = PanelOf;
		PlayerLoop.IsPanel = Name => new List<string>(RegisteredKeys()).Exists(Key => Key.StartsWith(Name + "."));
		AndroidJavaObject.RegisterPlugin("com.unity3d.player.UnityPlayer", Java => new Plugins.UnityPlayer());
		AndroidJavaObject.RegisterPlugin("com.quamezo.alviroplugin.AlviRoPlugin", Java => new Plugins.AlviRoPlugin());
		AndroidJavaObject.RegisterPlugin("com.galsavik.unityplugin.AlipayPlugin", Java => new Plugins.AlipayPlugin());
		AndroidJavaObject.RegisterPlugin("com.galsavik.unityplugin.UnionPayPlugin", Java => new Plugins.UnionPayPlugin());

		DebugConsole.s_Command = Words => Game.GetInstance().GetGameClient().TriggerCommand(Words);

		if (Scene != null) BuildTestScene(Scene);
		else BuildFirstScene(Login, FacebookLogin, DebugFlags, Country, TrainFile);

		Thread Reader = new Thread(() =>
		{
			string Line;
			while ((Line = Console.ReadLine()) != null) s_Lines.Enqueue(Line);
			s_Lines.Enqueue("quit");
		});
		Reader.IsBackground = true;
		Reader.Start();

		while (!Application.HasQuit)
		{
			if (s_Held != null && Time.realtimeSinceStartup >= s_ReleaseAt) { UICamera.Release(s_Held, true); s_Held = null; }
			PlayerLoop.Frame(() =>
			{
				string Line;
				while (!Application.HasQuit && s_Lines.TryDequeue(out Line)) Command(Line.Trim());
			});
			Thread.Sleep(15);
		}
		foreach (GameObject Root in PlayerLoop.Roots()) UnityEngine.Object.DestroyImmediate(Root);
		return 0;
	}

	/// <summary>The first scene: Main with the client scripts, its UI camera, the opening logos and the config, the UI camera, the
	/// network indicator and the tutorial's command object (under Main, so that it stays from level to level as TrainManager
	/// expects). Everything is built before any script wakes.</summary>
	static void BuildFirstScene(ELoginVersion? Login, bool FacebookLogin, bool DebugFlags, Client.ECountryVersion Country, string TrainFile)
	{
		GameObject Main = new GameObject("Main");
		GameObject UICameraObj = new GameObject("UICamera");
		GameObject Network = new GameObject("NetworkGameObject");
		GameObject[] Roots = { Main, UICameraObj, Network };
		foreach (GameObject Root in Roots) Root.SetActive(false);

		Client Cnt = Main.AddComponent<Client>();
		Main.AddComponent<PreLoadFont>();
		Main.AddComponent<FadeinoutMonoBehaviour>();
		Main.AddComponent<ServerProtocolImpl>();
		Main.AddComponent<ServerDataReceiveDeal>();
		GameObject UI = new GameObject("UI");
		UI.transform.parent = Main.transform;
		UI.AddComponent<Camera>();
		GameObject Opening = new GameObject("Opening");
		Opening.transform.parent = Main.transform;
		Opening.AddComponent<OpeningTextureControler>();
		for (int i = 1; i <= 2; i++)
		{
			GameObject Logo = new GameObject("Logo" + i);
			Logo.transform.parent = Opening.transform;
			Logo.AddComponent<UITexture>();
		}
		GameObject ConfigObj = new GameObject("MainConfigPrefab");
		ConfigObj.transform.parent = Main.transform;
		MainConfig Config = ConfigObj.AddComponent<MainConfig>();
		Config.m_LoginVersion = Login ?? Config.m_LoginVersion;
		Config.m_FacebookLogin = FacebookLogin;
		Config.m_CountryVersion = Country;
		Config.m_ConfigVersion = EConfigVersion.ECV_QUAMEZO_INSIDE;
		if (DebugFlags)
		{
			Config.m_DebugShowLogBtn = Config.m_DebugQuickInputAccount = Config.m_DebugShowVersionName = true;
			Config.m_DebugVersionName = EntityLibrary.Version.GetVersion();
		}

		UICameraObj.AddComponent<Camera>();
		UICameraObj.AddComponent<UICamera>();

		Cnt.NetworkUIAnchor = Network.AddComponent<UIAnchor>();
		for (int i = 1; i <= 3; i++)
		{
			GameObject Toggle = new GameObject("Toggle" + i);
			Toggle.transform.parent = Network.transform;
			Toggle.AddComponent<UIToggle>().group = 1;
		}
		GameObject Train = new GameObject(Config.m_LoginVersion == ELoginVersion.ELVMOGU && Country == Client.ECountryVersion.ECV_CHINA ? "TrainCommandPrefab" : "TrainCommandPrefabTW");
		Train.transform.parent = Main.transform;
		TrainManager Trainer = Train.AddComponent<TrainManager>();
		Trainer.TrainCommandList.Add(new CTrainCommand { TrainType = CTrainCommand.ETrainType.ETT_FINISH_TRAIN });
		if (TrainFile != null)
			Trainer.TrainCommandList = System.Text.Json.JsonSerializer.Deserialize<List<CTrainCommand>>(File.ReadAllText(TrainFile),
				new System.Text.Json.JsonSerializerOptions { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } });

		foreach (GameObject Root in Roots) Root.SetActive(true);
	}

	/// <summary>A test scene, "TestAudio" or "TestFX", optionally ":NAME": the script's object, and the source object
	/// its Source field names; NAME, or else the sound the script names itself (TestAudio) or the project's message
	/// effect (TestFX, which names none), is the one it plays.</summary>
	static void BuildTestScene(string Setting)
	{
		string[] Parts = Setting.Split(':');
		GameObject Test = new GameObject(Parts[0]);
		Test.SetActive(false);
		GameObject Source = new GameObject("Source");
		if (Parts[0] == "TestAudio")
		{
			TestAudio Script = Test.AddComponent<TestAudio>();
			Script.Source = Source;
			if (Parts.Length > 1) Script.AudioName = Parts[1];
		}
		else if (Parts[0] == "TestFX")
		{
			TestFX Script = Test.AddComponent<TestFX>();
			Script.Source = Source;
			Script.FXName = Parts.Length > 1 ? Parts[1] : "UI_MESSAGEFXPrefab";
		}
		Test.SetActive(true);
	}

	static void Command(string Line)
	{
		string[] Words = Line.Split(new[] { ' ' }, 3);
		try
		{
			switch (Words[0])
			{
				case "click": Click(Words[1], Words.Length > 2 ? int.Parse(Words[2]) : 1); break;
				case "type": Type(Words[1], Words.Length > 2 ? Words[2] : ""); break;
				case "show": Show(); break;
				case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), Words[1])); break;
				case "drag": Drag(Words[1], Words[2]); break;
				case "hold": Hold(Words[1]); break;
				case "facebook": Facebook(Words[1]); break;
				case "console": if (!DebugConsole.GetInstance().Enter(Line.Substring(Words[0].Length).Trim())) Console.WriteLine("the debug console is not enabled"); break;
				case "gui": Gui(Line.Substring(Words[0].Length).Trim()); break;
				case "quit": Application.Quit(); break;
				case "": break;
				default: Console.WriteLine("unknown command: " + Words[0]); break;
			}
		}
		catch (IndexOutOfRangeException) { Console.WriteLine("usage: click KEY [N] | type KEY TEXT | show | key NAME | drag KEY DX,DY | hold KEY | facebook USER | console LINE | gui TEXT | quit"); }
		Console.Out.Flush();
	}

	/// <summary>An object's event key, as the game's Client names it: its panel's name and its own.</summary>
	static string KeyOf(GameObject Go)
	{
		UIPanel Panel = NGUITools.FindInParents<UIPanel>(Go);
		return Panel != null ? Panel.gameObject.name + "." + Go.name : Go.name;
	}

	/// <summary>The Nth (from 1) object with the key that is active and on screen, in the order of the scene;
	/// Hidden tells whether one with the key, or its panel, is there but not on screen.</summary>
	static GameObject FindByKey(string Key, int Nth, out bool Hidden)
	{
		string Panel = Key.Substring(0, Math.Max(0, Key.IndexOf('.')));
		bool PanelHidden = false, PanelShown = false;
		Hidden = false;
		foreach (GameObject Go in PlayerLoop.AllObjects())
		{
			bool Shown = Go.activeInHierarchy && OnScreen(Go);
			if (Go.name == Panel) { PanelShown |= Shown; PanelHidden |= !Shown; }
			if (KeyOf(Go) != Key) continue;
			if (!Shown) Hidden = true;
			else if (--Nth == 0) return Go;
		}
		Hidden |= PanelHidden && !PanelShown;
		return null;
	}

	/// <summary>Every key the game has registered a handler under, from UIEventManager's triggers.</summary>
	static IEnumerable<string> RegisteredKeys()
	{
		foreach (FieldInfo Trigger in typeof(UIEventManager).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			object Value = Trigger.GetValue(null);
			FieldInfo Container = Value.GetType().GetField("m_EventContainer", BindingFlags.Instance | BindingFlags.NonPublic);
			if (Container == null) continue;
			foreach (object Key in ((IDictionary)Container.GetValue(Value)).Keys) yield return (string)Key;
		}
	}

	/// <summary>The panel an object of this name sits in, when the game has a key for it.</summary>
	static string PanelOf(string Name)
	{
		foreach (string Key in RegisteredKeys())
		{
			int Dot = Key.IndexOf('.');
			if (Dot > 0 && Key.Substring(Dot + 1) == Name) return Key.Substring(0, Dot);
		}
		return null;
	}

	/// <summary>The object under KEY, when a touch can reach it; where no object has the key, a button of a placeholder
	/// screen that the game registered a handler for, or an input typed into, comes into being as the screen would have held it.</summary>
	static GameObject Touchable(string Key, bool Typed, int Nth = 1)
	{
		bool Hidden;
		GameObject Go = FindByKey(Key, Nth, out Hidden);
		int Dot = Key.IndexOf('.');
		if (Go == null && !Hidden && Nth == 1 && Dot > 0 && (Typed || new List<string>(RegisteredKeys()).Contains(Key)))
		{
			GameObject Panel = GameObject.Find(Key.Substring(0, Dot));
			Transform T = Panel != null ? Panel.transform.Find(Key.Substring(Dot + 1)) : null;
			Go = T != null ? T.gameObject : null;
		}
		if (Go == null ? Hidden : !(Go.activeInHierarchy && OnScreen(Go))) { Console.WriteLine("not on screen: " + Key); return null; }
		if (Go == null) { Console.WriteLine("no object " + Key); return null; }
		Collider C = Has<Collider>(Go);
		if (C != null && !C.enabled) { Console.WriteLine("not enabled: " + Key); return null; }
		return Go;
	}

	/// <summary>A component the object has; asking this way adds nothing to a placeholder.</summary>
	static T Has<T>(GameObject Go)
	{
		T[] All = Go.GetComponents<T>();
		return All.Length > 0 ? All[0] : default(T);
	}

	static void Click(string Key, int Nth)
	{
		GameObject Go = Touchable(Key, false, Nth);
		if (Go != null) UICamera.Click(Go);
	}

	/// <summary>A finger moved across the object by "DX,DY" screen units.</summary>
	static void Drag(string Key, string Delta)
	{
		GameObject Go = Touchable(Key, false);
		string[] XY = Delta.Split(',');
		if (Go != null) UICamera.Drag(Go, new Vector2(float.Parse(XY[0]), float.Parse(XY[1])));
	}

	/// <summary>A long press: the finger stays down for a second, then lifts.</summary>
	static void Hold(string Key)
	{
		GameObject Go = Touchable(Key, false);
		if (Go == null) return;
		UICamera.Press(Go);
		s_Held = Go;
		s_ReleaseAt = Time.realtimeSinceStartup + 1f;
	}

	/// <summary>The input is selected, its text typed, then the selection leaves it, which confirms it.</summary>
	static void Type(string Key, string Text)
	{
		GameObject Go = Touchable(Key, true);
		if (Go == null) return;
		UIInput Input = Go.GetComponent<UIInput>();
		UICamera.Select(Go);
		Input.value = Text;
		UICamera.Select(null);
	}

	/// <summary>The Facebook SDK is not here and FacebookInterface.Login is empty, so this stands in for both the
	/// tap on the Facebook button (wired in the login prefab to OtherLoginGroup.OnClickFacebookBtn, which
	/// does nothing unless MainConfig's m_FacebookLogin is on) and the SDK's login dialog answered as USER:
	/// once the code has chosen the Facebook login, its result goes to LoginStage.FacebookLoginCallback, the
	/// user as the token (the game server takes the token as the account).</summary>
	static void Facebook(string User)
	{
		if (Game.GetInstance().GetGameStage() != LoginStage.GetStage() || OtherLoginGroup.GetInstance() == null)
		{
			Console.WriteLine("no Facebook button");
			return;
		}
		OtherLoginGroup.GetInstance().OnClickFacebookBtn();
		if (LoginStage.GetStage().ChooseFacebookLogin)
			LoginStage.GetStage().FacebookLoginCallback(LoginStage.EFacebookLoginResult.EFLR_SUCCESS, string.Empty, User);
	}

	/// <summary>A tap on the immediate-mode GUI button of that text, drawn by the latest frame; a frame runs to take it.</summary>
	static void Gui(string Text)
	{
		if (Array.IndexOf(GUI.Buttons(), Text) < 0) { Console.WriteLine("no button " + Text); return; }
		GUI.Press(Text);
		PlayerLoop.Frame();
	}

	/// <summary>Hidden panels are moved far aside or faded out; they are not on screen.</summary>
	static bool OnScreen(GameObject Go)
	{
		for (Transform T = Go.transform; T != null; T = T.parent)
		{
			if (Math.Abs(T.localPosition.x) >= 5000f || Math.Abs(T.localPosition.y) >= 5000f) return false;
			UIPanel Panel = Has<UIPanel>(T.gameObject);
			if (Panel != null && Panel.alpha <= 0f) return false;
		}
		return true;
	}

	static void Show()
	{
		List<UILabel> InputLabels = new List<UILabel>();
		foreach (GameObject Go in PlayerLoop.AllObjects())
			foreach (UIInput Each in Go.GetComponents<UIInput>()) InputLabels.Add(Each.label);
		foreach (GameObject Go in PlayerLoop.AllObjects())
		{
			if (!Go.activeInHierarchy || !OnScreen(Go)) continue;
			AudioSource Sound = Has<AudioSource>(Go);
			if (Sound != null && Sound.isPlaying) Console.WriteLine("Sound: " + Go.name + (Sound.mute ? " (muted)" : ""));
			ParticleSystem Effect = Has<ParticleSystem>(Go);
			Renderer Look = Has<Renderer>(Go);
			if (Effect != null && Effect.IsAlive() && (Look == null || Look.enabled)) Console.WriteLine("Effect: " + Go.name);
			UIInput Input = Has<UIInput>(Go);
			if (Input != null && Input.enabled) { Console.WriteLine(KeyOf(Go) + ": " + Input.value); continue; }
			UISlider Slider = Has<UISlider>(Go);
			if (Slider != null && Slider.enabled) Console.WriteLine(KeyOf(Go) + ": " + Slider.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			UILabel Label = Has<UILabel>(Go);
			if (Label != null && !InputLabels.Contains(Label) && Label.enabled && Label.alpha > 0f && Label.text.Length > 0)
				Console.WriteLine(KeyOf(Go) + ": " + Label.text.Replace("\n", " / "));
			UISprite Sprite = Has<UISprite>(Go);
			if (Sprite != null && Sprite.enabled && Sprite.alpha > 0f && Sprite.spriteName.Length > 0)
				Console.WriteLine(KeyOf(Go) + ": [" + Sprite.spriteName + "]");
		}
		foreach (string Button in GUI.Buttons()) Console.WriteLine("GUI: " + Button);
		Console.WriteLine("--");
	}
}
