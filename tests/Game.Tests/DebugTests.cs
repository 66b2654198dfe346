/*
 * Drives a started game through GameRun. Tests pass start options, send click, console and gui
 * commands, then wait for text in the game's screen listing, the game's log or the server's log.
 * Show and WaitShow return screen lines of the form name: value. WaitLogged and SendAndWaitLog
 * wait until a log contains a given fragment. Every PeldevioDebug line logged in this process is
 * also copied into s_Logged, which the EditorLog test filters by scope. The spawn test works on
 * files it writes to a fresh temp folder instead of a running game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peldevio;
using Spawn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's debug tools and test scenes, run from the start program (`--debug true`, `--scene`, the
    /// `console` and `gui` commands); SpawnImport, which no game code reaches, and EditorLog, called through their public members.
    /// </summary>
    public class DebugTests
    {
        /// <summary>
        /// Shared by every test in the class and filled by any thread that logs, hence the lock
        /// here and in the EditorLog test. Lines from other tests accumulate in it too.
        /// </summary>
        static readonly List<string> s_Logged = new List<string>();

        static DebugTests()
        {
            // The parts are joined with single spaces, so a warning under scope EditorLogTest
            // becomes ELL_WARNING EditorLogTest a warning.
            PeldevioDebug.OnLog += (Level, Scope, Text) => { lock (s_Logged) s_Logged.Add(Level + " " + Scope + " " + Text); };
        }

        [Fact]
        public void TheLoginDebugButtonsFillTestAccountsShowTheVersionAndEnableTheConsole()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start("--debug", "true");
                Run.WaitShow("LoginUIPanel.VersionNameLabel", "0.0.1.3833");
                // Each QuickInputBtn click fills the account field with a different test account.
                // The two waits check the first and the second in turn.
                Run.Game.Send("click LoginUIPanel.QuickInputBtn");
                Run.WaitShow("LoginUIPanel.AccountInput", "tester003@test.example");
                Run.Game.Send("click LoginUIPanel.QuickInputBtn");
                // WaitShow returns the screen lines it matched on, so the password field is
                // checked on that same screen.
                List<string> Screen = Run.WaitShow("LoginUIPanel.AccountInput", "tester013@test.example");
                Assert.Contains("LoginUIPanel.PasswordInput: PASSWORD_PLACEHOLDER", Screen);

                // Until the log button has been clicked, the console refuses commands and says so
                // on screen.
                Run.Game.Send("console mail unread");
                Assert.Contains("the debug console is not enabled", Run.Show());
                // Eleven clicks are made before the console is tried again, and after them the
                // refusal is gone.
                for (int i = 0; i < 11; i++)
                    Run.Game.Send("click LoginUIPanel.ShowLogBtn");
                Run.Game.Send("console mail unread");
                Assert.DoesNotContain("the debug console is not enabled", Run.Show());
            }
        }

        [Fact]
        public void WithoutTheDebugSettingTheDebugButtonsAndVersionStayHidden()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start();
                Run.WaitShow("LoginUIPanel.AccountInput");
                // Both clicks target buttons that are not displayed, and Show reports each such
                // target as a not on screen line.
                Run.Game.Send("click LoginUIPanel.ShowLogBtn");
                Run.Game.Send("click LoginUIPanel.QuickInputBtn");
                List<string> Screen = Run.Show();
                Assert.Contains("not on screen: LoginUIPanel.ShowLogBtn", Screen);
                Assert.Contains("not on screen: LoginUIPanel.QuickInputBtn", Screen);
                Assert.DoesNotContain(Screen, Line => Line.StartsWith("LoginUIPanel.VersionNameLabel"));
            }
        }

        [Fact]
        public void TheTownConsoleRunsTheGmCommands()
        {
            using (GameRun Run = new GameRun())
            {
                Run.TownConsole("gm@test.com", "Annie");
                // The four commands are sent back to back, and the checks below wait for each
                // effect separately.
                Run.Game.Send("console town money 100");
                Run.Game.Send("console town energy 5");
                Run.Game.Send("console town item add 1001 2");
                Run.Game.Send("console town setlevel 3");
                // setlevel 3 shows on the level label padded to three digits.
                Run.WaitShow("LVLabel", "003");
                // money 100 appears as Money=1100, so the amount is added to what the player held.
                // energy 5 ends as Energy=35 in the same way.
                Run.Server.WaitLogged("Money=1100");
                Run.Server.WaitLogged("event GmRequestAddItemEvent { ItemID=1001, Number=2 }");
                // The item request is answered with result 3, which the log names EIR_ADD.
                Run.Server.WaitLogged("answer TownNotifyItemResultEvent { Result=3 } (EIR_ADD)");
                Run.Server.WaitLogged("updated TownPlayerEntity 1000 on EGCID_TOWN: Energy=35");
            }
        }

        [Fact]
        public void TheTownConsoleSendsMailCouponsAndNotes()
        {
            using (GameRun Run = new GameRun())
            {
                Run.TownConsole("mail@test.com", "Annie");
                // One unknown coupon, then the same known coupon twice. The first use is accepted
                // and brings the gift mail; the repeat is refused as used.
                Run.Game.Send("console mail coupon ABC123");
                Run.Game.Send("console mail coupon WELCOME10");
                Run.Game.Send("console mail coupon WELCOME10");
                Run.Game.Send("console mail sendmail 1001 1");
                Run.Server.WaitLogged("refused: coupon \"ABC123\" is unknown");
                Run.Server.WaitLogged("refused: coupon \"WELCOME10\" is unknown or used");
                // The login gift's mail is created too, so the mailbox is read until the test mail and the coupon's have reached the game.
                for (int Tries = 0; !Array.Exists(Run.Game.LogLines(), Line => Line.Contains("Message[TestMail] Content[None].")) ||
                    !Array.Exists(Run.Game.LogLines(), Line => Line.Contains("Message[Welcome gift]")); Tries++)
                {
                    // Tries runs from 0 to 39 before this fails, giving about forty reads half a
                    // second apart.
                    Assert.True(Tries < 40, "the test mail did not reach the game");
                    Run.Game.Send("console mail read");
                    System.Threading.Thread.Sleep(500);
                }

                // The list command comes between add and remove, so its answer still shows
                // QuestionNumber=7.
                Run.Game.Send("console town note add 7");
                Run.Game.Send("console town note list");
                Run.Game.Send("console town note remove 7");
                Run.Game.Send("console town note expand");
                Run.Server.WaitLogged("(ENR_SUCCESS_ADD)");
                Run.Server.WaitLogged("m_NoteList=[SNoteData { QuestionNumber=7");
                Run.Server.WaitLogged("(ENR_SUCCESS_REMOVE)");
                Run.Server.WaitLogged("(ENR_SUCCESS_EXPAND)");
            }
        }

        [Fact]
        public void TheTownConsoleChatsAsksTheRankTheReportAndTheSnsBinding()
        {
            using (GameRun Run = new GameRun())
            {
                Run.TownConsole("chat@test.com", "Annie");
                // Chatting before any room exists is refused by the server.
                Run.Game.Send("console chat early");
                Run.Server.WaitLogged("refused: not in a chat room");
                Run.Game.Send("console createroom 5");
                Run.SendAndWaitLog("console chat hello", "say : hello");
                Run.Game.Send("console leaveroom");
                // The server logs the leave with the room number 5 that was given to createroom.
                Run.Server.WaitLogged("Annie left chat room 5");

                // These three commands are checked only by the server log lines they produce. The
                // SNS binding is expected to fail with result 1.
                Run.Game.Send("console rank rank 0");
                Run.Game.Send("console match pkreport");
                Run.Game.Send("console society bindsns");
                Run.Server.WaitLogged("GmRequestRankingEvent { RankType=0 }");
                Run.Server.WaitLogged("MatchNotifyPKReportEvent");
                Run.Server.WaitLogged("answer SocietyNotifyBindSNSResultEvent { Result=1 } (failed)");
            }
        }

        [Fact]
        public void TestAudioPlaysMutesAndStopsASoundByItsName()
        {
            using (GameRun Run = new GameRun())
            {
                // The scene option names the test scene and, after the colon, the sound it plays.
                Run.Start("--scene", "TestAudio:UI_MESSAGESoundPrefab");
                Run.WaitShow("GUI", "PlayAudio");
                // The first play makes the data load; the next one finds the sound.
                Run.SendAndWaitLog("gui PlayAudio", "BaseDataManager all done!");
                Run.Game.Send("gui PlayAudio");
                Run.Game.Send("gui MuteSound True");
                // Muting leaves the sound instance listed on screen, marked as muted.
                Run.WaitShow("Sound", "UI_MESSAGESoundPrefab(Clone) (muted)");
                Run.Game.Send("gui StopAudio");
                Assert.DoesNotContain(Run.Show(), Line => Line.StartsWith("Sound:"));
                // No Client in a test scene: the warning of the first play goes to no log handler.
                Assert.DoesNotContain(Run.Game.LogLines(), Line => Line.Contains("NullReferenceException"));
            }
        }

        [Fact]
        public void TestFXPlaysHidesAndStopsAnEffectByItsName()
        {
            using (GameRun Run = new GameRun())
            {
                // The scene option takes the same form as in the audio test: scene name, colon,
                // effect name.
                Run.Start("--scene", "TestFX:UI_MESSAGEFXPrefab");
                Run.SendAndWaitLog("gui PlayFX", "BaseDataManager all done!");
                Run.Game.Send("gui PlayFX");
                Run.WaitShow("Effect", "UI_MESSAGEFXPrefab(Clone)");
                // Hiding removes the Effect line, and showing again brings the same instance back,
                // so visibility changes without the effect stopping.
                Run.Game.Send("gui VisibleFX False");
                Assert.DoesNotContain(Run.Show(), Line => Line.StartsWith("Effect:"));
                Run.Game.Send("gui VisibleFX True");
                Run.WaitShow("Effect", "UI_MESSAGEFXPrefab(Clone)");
                Run.Game.Send("gui StopFX");
                Assert.DoesNotContain(Run.Show(), Line => Line.StartsWith("Effect:"));
            }
        }

        [Fact]
        public void SpawnImportBuildsASceneFromItsSpawnFile()
        {
            // A unique folder under the temp path keeps runs from seeing each other's files.
            string Data = Path.Combine(Path.GetTempPath(), "spawn-test-" + Guid.NewGuid().ToString("N"));
            string Spawn = Path.Combine(Data, "Resources", "Spawn");
            Directory.CreateDirectory(Spawn);
            // Each prefab file holds one line naming a component type. An entry's Tag names its
            // prefab, so Statue1 gets SceneObjectShape and Cell4 gets ChessboardGridShape.
            File.WriteAllText(Path.Combine(Spawn, "Statue.prefab"), ": Spawn.SceneObjectShape\n");
            File.WriteAllText(Path.Combine(Spawn, "Cell.prefab"), ": Spawn.ChessboardGridShape\n");
            File.WriteAllText(Path.Combine(Spawn, "Hall.xml"),
                "<Root><SceneObjectShapeArgumentData><Data Name=\"Statue1\" Tag=\"Statue\" AvatarID=\"7\">" +
                "<Position><x>1</x><y>2</y><z>3</z></Position></Data></SceneObjectShapeArgumentData>" +
                "<ChessboardGridShapeArgumentData><Data Name=\"Cell4\" Tag=\"Cell\" ChessboardGridID=\"4\" /></ChessboardGridShapeArgumentData></Root>");
            // Spawn files are looked up under dataPath, so it is pointed at the new folder.
            Application.dataPath = Data;

            GameObject Hall = new GameObject("Hall");
            // Created objects are placed under RootScene, which is why they are found below as
            // children of Hall.
            SpawnImport.GetInstance().RootScene = Hall;
            // The scene name Hall selects Hall.xml. No Nowhere.xml exists, so this call returns
            // false.
            Assert.False(SpawnManager.GetInstance().Deserialize("Assets/Scenes/Nowhere.unity"));
            Assert.True(SpawnManager.GetInstance().Deserialize("Assets/Scenes/Hall.unity"));

            Transform Statue = Hall.transform.Find("Statue1");
            Assert.Equal(7, Statue.GetComponent<SceneObjectShape>().AvatarID);
            Assert.Equal(new Vector3(1, 2, 3), Statue.localPosition);
            Assert.Equal(4, Hall.transform.Find("Cell4").GetComponent<ChessboardGridShape>().ChessboardGridID);
            UnityEngine.Object.DestroyImmediate(Hall);
        }

        [Fact]
        public void EditorLogPassesOnWarningsAndErrorsOnly()
        {
            // One call at each of four levels, all under a scope that no other test uses.
            EditorLog.Log("EditorLogTest", "a log line");
            EditorLog.Warning("EditorLogTest", "a warning");
            EditorLog.Error("EditorLogTest", "an error");
            EditorLog.Fatal("EditorLogTest", "a fatal line");
            // Only the warning and the error arrive, in call order; Log and Fatal add nothing
            // here.
            lock (s_Logged)
                Assert.Equal(new[] { "ELL_WARNING EditorLogTest a warning", "ELL_ERROR EditorLogTest an error" },
                    s_Logged.FindAll(Line => Line.Contains("EditorLogTest")));
        }
    }
}
