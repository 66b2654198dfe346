/*
 * End-to-end PK and PVP tests share chained helpers. ToPVPMenu signs up a character and brings it
 * to the PK town's PVP menu. ToPKSelect goes on to the rival screen. Duel challenges the second
 * rival and answers each new question until the end panel shows. The tests read screen fields with
 * Value on the lines WaitShow returns, and count server log lines to check damage, requests and
 * questions. The tutorial test uses its own start options and a command file, and the last test
 * checks CharacterCreateSystem's part wrap-around directly, with no game process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CharacterCreate;
using EntityLibrary;
using Peldevio;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    /// <summary>
    /// The PVP menu, the PK rival screen, the PK duel, the tutorial and the avatars, run from the start program
    /// against the game server stand-in, by typed lines; then the PK win rule and the character parts' wrap-around.
    /// </summary>
    public class PKTests
    {
        /// <summary>
        /// These are the name prefixes of the rival screen, the duel panel and the PVP menu. Every
        /// field key below is built from them.
        /// </summary>
        const string SELECT = "PKSelectUIPrefab(Clone).";
        const string FIGHT = "PKFightingUIPanel.";
        const string MENU = "PVPChapterUIPrefab(Clone).";

        static PKTests()
        {
            // This runs once, before the class is first used. The handler it attaches ignores
            // every log entry.
            PeldevioDebug.OnLog += (Level, Scope, Text) => { };
        }

        /// <summary>A new character in the town, slid over to the PK town, in the PVP menu.</summary>
        static List<string> ToPVPMenu(GameRun Run, string Name)
        {
            Run.SignUpAndCreate(Name.ToLower() + "@test.com", Name);
            // Avatar generation is awaited in the game log before GoToTown is called.
            Run.Game.WaitLogged("Generating Avatar");
            Run.GoToTown("PKTown");
            Run.Game.Send("click MainMenuBRPanel.Button2");
            // The returned lines are the menu's fields, which the PVP test checks for energy, rank
            // and score.
            return Run.WaitShow(MENU + "1VS1Label1");
        }

        /// <summary>From the PVP menu to the rival screen, its rank list in.</summary>
        static List<string> ToPKSelect(GameRun Run, string Name)
        {
            ToPVPMenu(Run, Name);
            Run.Game.Send("click UIDraggablePanel.1VS1Button1");
            // Label7 holds the third of the top three names (see 287), so its appearance means the
            // rank list has loaded.
            return Run.WaitShow(SELECT + "Label7");
        }

        /// <summary>
        /// Picks the second rival and answers every question until the end panel; the rival's HP as shown at each question.
        /// </summary>
        static List<string> Duel(GameRun Run, bool Right, List<string> RivalHP)
        {
            // Button2 is the second listed rival, Basil (see 288).
            Run.Game.Send("click " + SELECT + "Button2");
            // Basil is third in the PK ranking: the new player's 1600 ties his and comes first.
            Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Challenge rank 3, Basil?");
            Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
            // Asked holds the last question text seen, so a question that stays on screen over
            // several polls is answered once and its rival HP is recorded once.
            string Asked = null;
            while (true)
            {
                List<string> Screen = Run.WaitShow("QuestionsLabel");
                // The rank line is the end panel's last, once the end effects have played.
                if (Value(Screen, "EndLabel4") != null)
                    return Screen;
                if (Value(Screen, "CurrentQuestionLabel") != Asked)
                {
                    Asked = Value(Screen, "CurrentQuestionLabel");
                    RivalHP.Add(Value(Screen, "NpcHPLabel"));
                    // Right decides whether Answer gives right or wrong answers. FIGHT prefixes
                    // the duel panel's field names.
                    Run.Answer(Screen, Right, FIGHT);
                }
                // The poll repeats every 200 ms. The only way out of the loop is the return on
                // EndLabel4.
                Thread.Sleep(200);
            }
        }

        [Fact]
        public void PVPMenuPlaysAPVCMatchAndItsTeamButtonsAreDisabled()
        {
            using (GameRun Run = new GameRun())
            {
                List<string> Menu = ToPVPMenu(Run, "Pia");
                // A new character starts with 2 arena energy, PK rank 2 and a PK score of 1600.
                Assert.Contains(MENU + "PVPLabel1: Arena energy: 2", Menu);
                Assert.Contains(MENU + "1VS1Label3: PK rank: 2", Menu);
                Assert.Contains(MENU + "1VS1Label4: PK score: 1600", Menu);

                Run.Game.Send("click UIDraggablePanel.50VSButton2");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "This function is not open yet.");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.Game.Send("click UIDraggablePanel.1VS1Button1");
                Run.WaitShow(SELECT + "Label2", "Pick a rival");
                // By the time the rival screen shows, the server must have logged a PVC game
                // result of 0.
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("MatchNotifyPVCGameResultEvent { Result=0 }"));
            }
        }

        [Fact]
        public void PKSelectShowsTheTopThreeAndFiveRivalsAndWithoutArenaEnergyOffersGemsThenTheGemShop()
        {
            using (GameRun Run = new GameRun())
            {
                List<string> Screen = ToPKSelect(Run, "Pat");
                // Pat's 1600 ties Basil's score, and Pat is listed before him in the top three.
                Assert.Equal(new[] { "Ada", "Pat", "Basil" }, new[] { "Label5", "Label6", "Label7" }.Select(Key => Value(Screen, SELECT + Key)));
                Assert.Equal(new[] { "Ada", "Basil", "Cleo", "Dora", "Emil" }, Enumerable.Range(1, 5).Select(i => Value(Screen, SELECT + "Button" + i + "Label2")));
                Assert.Equal("Arena energy: 2", Value(Screen, SELECT + "Label1"));
                // Each rival's place in the PK ranking: Pat's 1600 comes before Basil's.
                Assert.Equal(new[] { "1", "3", "4", "5", "6" }, Enumerable.Range(1, 5).Select(i => Value(Screen, SELECT + "Button" + i + "Label1")));
                // Two duels spend a new character's arena energy.
                for (int Left = 1; Left >= 0; Left--)
                {
                    Duel(Run, true, new List<string>());
                    Run.Game.Send("click " + FIGHT + "OKButton");
                    Run.WaitShow(SELECT + "Label1", "Arena energy: " + Left);
                }

                // Button3 is Cleo, ranked 4 (see 288 and 291).
                Run.Game.Send("click " + SELECT + "Button3");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Challenge rank 4, Cleo?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                // With no energy left, the game offers energy for 1 gem. With too few gems, it
                // offers the gem shop, which shows 10 gems.
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "No arena energy left. Buy one for 1 gems?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "You do not have enough gems. Buy gems now?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("RewardDiamondPanel.Label", "10 gems");
                // Only the two duels asked the server for a rival.
                Assert.Equal(2, Run.Server.LogLines().Count(Line => Line.Contains("GameRequestSelectPKRivalEvent")));
            }
        }

        [Fact]
        public void PKDuelAsksAnswersAndDamagesInRoundsThenShowsTheScoreRankAndLastResult()
        {
            using (GameRun Run = new GameRun())
            {
                Assert.Contains(SELECT + "Label1: Arena energy: 2", ToPKSelect(Run, "Pam"));
                List<string> RivalHP = new List<string>();
                List<string> End = Duel(Run, true, RivalHP);
                // The rival starts at 100 HP. Seven right answers each deal 15 damage (see 328).
                // The HP recorded at the last question comes before its hit, so it is asserted to
                // be at most 25 rather than zero.
                Assert.Equal("100", RivalHP[0]);
                Assert.True(int.Parse(RivalHP.Last()) <= 25);
                Assert.Contains("EndLabel1: You win!", End);
                Assert.Contains("EndLabel2: Basil fell.", End);
                // A win adds 10 to 1600. The lost duel at 431 takes 10 off, leaving 1590.
                Assert.Contains("EndLabel3: PK score: 1610", End);
                Assert.Contains("EndLabel4: PK rank 2", End);
                Assert.Contains("PlayerAnswerLabel: 7", End);
                Assert.Equal(7, Run.Server.LogLines().Count(Line => Line.Contains("GameNotifyDamageEvent { ToNpc=True, Critical=False, Value=15 }")));
                // Every answer was sent and judged, the matches' too (Right4's pair linked first).
                Assert.DoesNotContain(Run.Server.LogLines(), Line => Line.Contains("time is up"));
                // The attacks played their AvatarEvents rows without a fault.
                Assert.DoesNotContain(Run.Game.LogLines(), Line => Line.StartsWith("Exception"));

                Run.Game.Send("click " + FIGHT + "OKButton");
                // Label9 shows the last duel's result once OK returns to the rival screen.
                List<string> Select = Run.WaitShow(SELECT + "Label9", "Pam beat Basil");
                Assert.Contains(SELECT + "Label4: PK score: 1610", Select);
                // The duel spent one arena energy.
                Assert.Contains(SELECT + "Label1: Arena energy: 1", Select);
            }
        }

        /// <summary>Waits for the tutorial's message, then taps its next button.</summary>
        static void Next(GameRun Run, string Text)
        {
            Run.WaitShow("ContentLabelPanel0.ContentLabel", Text);
            // The Next button is tapped only after the awaited text has shown.
            Run.Tap("TrainNextBtnPanel.NextButton");
        }

        [Fact]
        public void TutorialLeadsToTheOfflineFightOfDifficultyOneAndFinishingSetsTheFlag()
        {
            using (GameRun Run = new GameRun())
            {
                // The AlviRo login needs no typed sign-up, so CreateCharacter names the character
                // at once. --train points at TrainCommands.json under GameRun.Root.
                Run.Start("--login", "ELV_ALVIRO", "--train", Path.Combine(GameRun.Root, "start", "TrainCommands.json"));
                Run.CreateCharacter("Tia");
                Assert.Contains("TitlePanel.TitleLabel: Guide", Run.WaitShow("ContentLabelPanel0.ContentLabel", "Welcome"));
                Next(Run, "Welcome");
                Run.WaitShow("TextPanel0.Label", "Tap Adventure to begin.");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                Run.Game.WaitLogged("ChapterStage : OnEnter");
                Next(Run, "Each chapter is a subject.");
                Next(Run, "Each subject has its levels.");
                Run.WaitShow("TextPanel0.Label", "Pick the first difficulty.");
                Run.Game.Send("click SelectDifficulty.LevelButton1");
                Next(Run, "Answer right to hit the monster");

                // The TrainQuestion rows, answered as the tutorial asks; the second is its wrong one.
                Run.WaitShow("QuestionsLabel", "The sun rises in the east.");
                Run.Tap("FightingUIPanel.Yes");
                Run.WaitShow("QuestionsLabel", "A spider has six legs.");
                Run.Tap("FightingUIPanel.Yes");
                Run.WaitShow("QuestionsLabel", "What is 3 plus 4?");
                // The click waits until the third answer label reads 7, the sum of 3 and 4.
                Run.WaitShow("FightingUIPanel.AnsLabel3", "7");
                Run.Game.Send("click FightingUIPanel.Answer3");
                Run.WaitShow("QuestionsLabel", "Match each animal to its sound.");
                Run.WaitShow("FightingUIPanel.Right1Label");
                // Each Left n is clicked and then its Right n, linking the pairs one at a time.
                foreach (string Pair in new[] { "1", "2", "3", "4" })
                {
                    Run.Game.Send("click FightingUIPanel.Left" + Pair);
                    Run.Game.Send("click FightingUIPanel.Right" + Pair);
                }
                Run.WaitShow("QuestionsLabel", "Put the numbers from smallest to largest.");
                Run.WaitShow("FightingUIPanel.Sort1Label");
                foreach (string Pick in new[] { "1", "3", "2", "4" })
                    Run.Game.Send("click FightingUIPanel.Sort" + Pick);
                Run.WaitShow("TextPanel0.Label", "Tap OK to go back to the town.");
                Run.Game.Send("click FightingUIPanel.OKButton");

                // The rewards the tutorial names, one box each, then its last message.
                Run.WaitShow("MsgBoxOKIconUIPanel.NameLabel", "Answer Clock");
                Run.Game.Send("click MsgBoxOKIconUIPanel.OKButton");
                Run.WaitShow("MsgBoxOKIconUIPanel.NameLabel", "Herb");
                Run.Game.Send("click MsgBoxOKIconUIPanel.OKButton");
                Next(Run, "You are ready for the academy.");
                // Finishing the tutorial makes the server log UserFlag=1. The fight sent the
                // server no difficulty request.
                Run.Server.WaitLine("UserFlag=1");
                Assert.DoesNotContain(Run.Server.LogLines(), Line => Line.Contains("GameRequestSelectDifficultyEvent"));
            }
        }

        [Fact]
        public void AvatarsAreBuiltFromTheirPartsAndRebuiltWhenAPartChanges()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start();
                Run.SignUp("ava@test.com", "secret1", "secret1");
                Run.WaitShow("Hair.Value");
                Run.Game.WaitLogged("Generating Avatar");
                // After the first avatar is built, the game must have logged the asset bundle of
                // each of these six parts.
                foreach (string Part in new[] { "HM01_FB", "HM01_FA01", "HM01_BY01", "HM01_HA01", "HM01_AT0101", "HM01_AT0301" })
                    Assert.Contains(Run.Game.LogLines(), Line => Line.Contains("AssetBundle Name [" + Part + "]"));

                // Built counts the avatar builds so far. After the hair change loads HM01_HA02,
                // the loop waits in 100 ms steps for that count to grow, and fails once Waited
                // reaches 20000, after 200 sleeps.
                int Built = Run.Game.LogLines().Count(Line => Line.Contains("Generating Avatar"));
                Run.SendAndWaitLog("click Hair.RightButton", "AssetBundle Name [HM01_HA02]");
                for (int Waited = 0; Run.Game.LogLines().Count(Line => Line.Contains("Generating Avatar")) == Built; Waited += 100)
                {
                    Assert.True(Waited < 20000, "the avatar was not rebuilt with the new hair");
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void ALostDuelShowsTheLossItsReasonAndTheRankGoingDown()
        {
            using (GameRun Run = new GameRun())
            {
                ToPKSelect(Run, "Pol");
                // Every question is answered wrong.
                List<string> End = Duel(Run, false, new List<string>());
                Assert.Contains("EndLabel1: You lose", End);
                Assert.Contains("EndLabel2: Your rival answered more questions right.", End);
                Assert.Contains("EndLabel3: PK score: 1590", End);
                Assert.Contains("EndLabel4: PK rank 3, down", End);
                // The server logged 25 question notifications during the lost duel.
                Assert.Equal(25, Run.Server.LogLines().Count(Line => Line.Contains("GameNotifyQuestionEvent")));
            }
        }

        //======================================================
        // The character parts' wrap-around
        //======================================================

        [Fact]
        public void CharacterPartsWrapFromBelowOneToMaxAndFromAboveMaxToOne()
        {
            // The tables are loaded first, and OnInit then runs on a fresh CharacterCreateSystem,
            // with no game process.
            GameRun.LoadTables();
            CharacterCreateSystem Create = new CharacterCreateSystem();
            Create.OnInit();

            // Two rows of each part in CreateCharacter: 0 (or 1 - 1) is the last, Max + 1 the first.
            Create.Hair = 0;
            Create.Face = 0;
            Create.Body = 0;
            Create.Helmet = 0;
            Create.Weapon = 0;
            // With two rows per part, setting 0 wraps each part to 2, the last row.
            Assert.Equal(new ushort[] { 2, 2, 2, 2, 2 }, new[] { Create.Hair, Create.Face, Create.Body, Create.Helmet, Create.Weapon });
            // Adding 1 to 2 gives 3, which wraps to 1. The casts are needed because ushort plus
            // int yields int.
            Create.Hair = (ushort)(Create.Hair + 1);
            Create.Face = (ushort)(Create.Face + 1);
            Create.Body = (ushort)(Create.Body + 1);
            Create.Helmet = (ushort)(Create.Helmet + 1);
            Create.Weapon = (ushort)(Create.Weapon + 1);
            Assert.Equal(new ushort[] { 1, 1, 1, 1, 1 }, new[] { Create.Hair, Create.Face, Create.Body, Create.Helmet, Create.Weapon });
        }
    }
}
