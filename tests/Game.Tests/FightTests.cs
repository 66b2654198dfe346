/*
 * End-to-end tests start the built game with the sign-in and game server programs through GameRun.
 * They drive it with typed "click", "drag" and "show" lines, then check the screen lines and the
 * two programs' logs. The helpers chain in a fixed order: AlviRoTown reaches the town, OpenChapter
 * turns the carousel and opens a chapter, and StartLevel picks a slot and difficulty;
 * FallInCulture builds on all three. The later tests call FightAnswers, TableManager, the match
 * and sort panels and the AudioManager inside this process. They rely on the tables that the
 * static constructor loads once and on the question rows in GameRun.Questions. Each end-to-end
 * test owns one GameRun, and its using block kills the processes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EntityLibrary;
using GameServer;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    /// <summary>
    /// The chapter, level selection, level fight, item, revive, leave and effect jobs, run from the start program
    /// against the game server stand-in by typed lines; then the rules they rest on: level unlocking, the answer
    /// timer, and the match and sort answers as the client encodes them and the server checks them.
    /// </summary>
    public class FightTests
    {
        /// <summary>The AlviRo login (the level list of the China version's AlviRo and web logins) up to the town.</summary>
        static void AlviRoTown(GameRun Run, string Name)
        {
            // The login setting on the command line leads straight to character creation with no
            // account typed. Waiting on PlayerNameLabel with the new name only returns once the
            // town shows it.
            Run.Start("--login", "ELV_ALVIRO");
            Run.CreateCharacter(Name);
            Run.WaitShow("PlayerNameLabel", Name);
        }

        /// <summary>From the town: town 1's chapter button, the carousel turned to the chapter, its level list.</summary>
        static void OpenChapter(GameRun Run, int Chapter)
        {
            // The chapter list always opens centred on Function01; its log line is awaited before
            // any drag so the drag does not reach a list that is still loading.
            Run.SendAndWaitLog("click MainMenuBRPanel.Button1", "chapter=Function01");
            // Chapters sit 200 apart, so the drag is (1 - Chapter) * 200: chapter 5 gives -800 and
            // chapter 3 gives -400. The wait is for the log naming the chapter now centred.
            if (Chapter > 1)
                Run.SendAndWaitLog("drag ChapterDragUIPanel.Function01 " + (1 - Chapter) * 200 + ",0", "chapter=Function" + Chapter.ToString("00"));
            // Nothing is awaited after this click; the callers' next WaitShow on the level list
            // covers the delay.
            Run.Game.Send("click ChapterDragUIPanel.Function" + Chapter.ToString("00"));
        }

        /// <summary>A level of the list (its slot on the page) at a difficulty; the screen once the first question shows.</summary>
        static List<string> StartLevel(GameRun Run, int Slot, int Difficulty, string FirstQuestion)
        {
            // The slot click only works once the list's labels are on screen.
            Run.WaitShow("SelectLevelUIPanel.LevelNameLabel");
            // The difficulty box depends on the level data the click requests, so its log line is
            // awaited before the difficulty is clicked.
            Run.SendAndWaitLog("click SelectLevelUIPanel." + Slot, "GetSubjectLVItemData");
            Run.Game.Send("click SelectDifficulty.LevelButton" + Difficulty);
            // The request chain to the server can take longer than the default 20 seconds, so the
            // wait is 30; the returned screen is the one the answer helpers read.
            return Run.WaitShow("QuestionsLabel", FirstQuestion, 30000);
        }

        /// <summary>From the level list's first page, its second (the screen of it) and back, each click's sound played.</summary>
        static List<string> PageDownAndUp(GameRun Run)
        {
            // The first page ends at "15"; the page-down click and the page-up click each log a
            // click sound before the next label check.
            Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "15");
            Run.SendAndWaitLog("click SelectLevelUIPanel.PageDownButton", "sound a01SoundPrefab(Clone) plays");
            List<string> Second = Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "16");
            Run.SendAndWaitLog("click SelectLevelUIPanel.PageUpButton", "sound a01SoundPrefab(Clone) plays");
            Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "15");
            return Second;
        }

        /// <summary>Culture's first level (its Quiz Titan hits 70): two wrong answers fell the player, and the revive box shows.</summary>
        static void FallInCulture(GameRun Run, string Name)
        {
            // The player starts at 130 HP, and this level's foe hits 70: 130 - 70 = 60, then 60 -
            // 70 falls below zero on the second wrong answer.
            AlviRoTown(Run, Name);
            OpenChapter(Run, 5);
            Run.Answer(StartLevel(Run, 0, 1, "The sun is a star."), false);
            Run.Answer(Run.WaitShow("QuestionsLabel", "Which planet is closest to the sun?"), false);
            Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Revive for 600 coins?");
        }

        /// <summary>
        /// Searches the whole server log so far, so a false result means the text has not appeared
        /// at any point in this run.
        /// </summary>
        static bool ServerLogged(GameRun Run, string Text)
        {
            return Run.Server.LogLines().Any(Line => Line.Contains(Text));
        }

        //======================================================
        // The jobs
        //======================================================

        [Fact]
        public void TheChapterCarouselTurnsToASubjectWhoseLevelsListWithEnergyAndLevel()
        {
            // Disposing the run kills the game, server and sign-in processes, even when an
            // assertion throws.
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("ann@test.com", "Ann");
                Run.SendAndWaitLog("click MainMenuBRPanel.Button1", "chapter=Function01");
                // A new player holds 30 energy; with energy full, no refill countdown (TimeLabel)
                // is on screen.
                List<string> Chapter = Run.WaitShow("EnergyLabel", "30");
                Assert.Contains("LVLabel: 001", Chapter);
                Assert.DoesNotContain(Chapter, Line => Line.StartsWith("TimeLabel"));

                // Ten chapters, 200 apart: a drag of nine cells centres mathematics, the tenth.
                Run.SendAndWaitLog("drag ChapterDragUIPanel.Function01 -1800,0", "chapter=Function10");
                Run.Game.Send("click ChapterDragUIPanel.Function10");
                // The list's title and its first level label together show that the tenth chapter,
                // not the first, was opened.
                Assert.Contains("SelectLevelUIPanel.Title: [BG_MATH]", Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "1"));
            }
        }

        [Fact]
        public void TheLevelListPagesFifteenRefusesALockedLevelAndTheRequestChainReachesTheFight()
        {
            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Bo");
                OpenChapter(Run, 1);
                List<string> Page = Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "15");
                // The first page holds exactly levels 1 to 15, in order.
                Assert.Equal(Enumerable.Range(1, 15).Select(i => i.ToString()), Values(Page, "SelectLevelUIPanel.LevelNameLabel"));
                // The second page of this chapter holds exactly levels 16 and 17.
                Assert.Equal(new List<string> { "16", "17" }, Values(PageDownAndUp(Run), "SelectLevelUIPanel.LevelNameLabel"));

                // Only the first level not cleared is open.
                Run.Game.Send("click SelectLevelUIPanel.1");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "Clear level 1 first.");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");

                StartLevel(Run, 0, 2, "A haiku has three lines.");
                // Each selection step answers in turn on the server, and every one must report
                // success before the game start event.
                foreach (string Step in new[] { "SelectGameModeResultEvent", "SelectMapResuleEvent", "SelectLevelResultEvent", "SelectDifficultyResultEvent" })
                    Assert.True(ServerLogged(Run, Step + " { Success=True }"), Step);
                // Map 101, level 1 is the first chapter's first level, the one slot 0 started.
                Assert.True(ServerLogged(Run, "GameNotifyGameStartEvent { MapID=101, Level=1 }"));
            }
        }

        [Fact]
        public void TheEventFunnyActivityAndVerificationListsHoldTheLevelsTheirRulesLetIn()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("cy@test.com", "Cy");
                const string Names = "SeletLevelVirticalClipViewPanel.NameLabel";

                // Current events list their maps, then a map's levels.
                Run.Game.Send("click MainMenuBRPanel.Button2");
                // The events list holds exactly one map before a map is opened.
                Assert.Equal(new List<string> { "News" }, Values(Run.WaitShow(Names, "News"), Names));
                Run.Game.Send("click SeletLevelVirticalClipViewPanel.Item_0");
                Run.WaitShow(Names, "This Week");
                Run.Game.Send("click BackButtonPanel.BackButton");
                Run.WaitShow(Names, "News");
                // The back button from the top list changes the stage to the town, and GemLabel
                // confirms the town screen is up before the next menu button.
                Run.SendAndWaitLog("click BackButtonPanel.BackButton", "ChangeStage:TownStage");
                Run.WaitShow("GemLabel");

                // Funny: an always-open level and a daily one; the one for level 5 stays out.
                Run.Game.Send("click MainMenuBRPanel.Button3");
                // The list must hold exactly these two levels, in this order; a level that needs
                // player level 5 must not be among them.
                Assert.Equal(new List<string> { "Riddle Hall", "Riddle Cellar" }, Values(Run.WaitShow(Names, "Riddle"), Names));
                Run.SendAndWaitLog("click BackButtonPanel.BackButton", "ChangeStage:TownStage");
                Run.WaitShow("GemLabel");

                Run.Game.Send("click MainMenuRPanel.ActivityButton");
                Assert.Equal(new List<string> { "Spelling Bee" }, Values(Run.WaitShow(Names, "Spelling Bee"), Names));
                Run.SendAndWaitLog("click BackButtonPanel.BackButton", "ChangeStage:TownStage");
                Run.WaitShow("GemLabel");

                Run.Game.Send("click MainMenuRPanel.VerificationButton");
                Assert.Equal(new List<string> { "Mock Exam" }, Values(Run.WaitShow(Names, "Mock Exam"), Names));
            }
        }

        [Fact]
        public void AFightTakesEveryKindOfAnswerDealsDamageBothWaysAndEndsOnTheScorePanel()
        {
            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Di");
                OpenChapter(Run, 1);
                List<string> Screen = StartLevel(Run, 0, 1, "A haiku has three lines.");
                Assert.Contains("CurrentQuestionLabel: 1", Screen);
                // A running answer timer shows as the slider line on the first question's screen.
                Assert.Contains(Screen, Line => Line.StartsWith("QuestionsTimeSlider: "));

                // A wrong answer hurts the player (the Ink Sprite hits 20), right ones the NPCs (the player hits 15).
                Run.Answer(Screen, false);
                // One wrong answer takes the player from 130 to 110, as the first foe hits 20.
                Screen = Run.WaitShow("QuestionsLabel", "Who wrote Hamlet?");
                Assert.Equal("110", Value(Screen, "PlayerHPLabel"));
                Run.Answer(Screen, true);
                Screen = Run.WaitShow("QuestionsLabel", "Match each writer to a book.");
                // One right answer takes the foe from 30 to 15; the next right answer brings it to
                // 0 and ends it.
                Assert.Equal("15", Value(Screen, "NpcHPLabel"));
                Run.Answer(Screen, true);
                // The Ink Sprite falls; the boss comes on.
                Screen = Run.WaitShow("QuestionsLabel", "Put the parts of a story in order.", 30000);
                Assert.Equal("Word Golem", Value(Screen, "NpcNameLabel"));
                Run.Answer(Screen, true);
                Screen = Run.WaitShow("QuestionsLabel", "A noun is a word for an action.");
                Run.Answer(Screen, true);

                // Five asked, four right; then the evaluation, and OK goes back to the level list, where the won level has opened level 2, which is played.
                Screen = Run.WaitShow("EndLabel2", "4", 30000);
                Assert.Equal("5", Value(Screen, "EndLabel1"));
                // The match and sort answers arrive as four-digit numbers and must equal the
                // stored answers digit for digit.
                Assert.True(ServerLogged(Run, "answered 3412 to question 3 (answer 3412): right"));
                Assert.True(ServerLogged(Run, "answered 2431 to question 4 (answer 2431): right"));
                // The score panel's effect must have logged before OK is clicked.
                Run.Game.WaitLogged("effect UI_TB");
                Run.Game.Send("click FightingUIPanel.OKButton");
                // Slot 1, which was refused in the locked-level test, now starts because level 1
                // was won.
                StartLevel(Run, 1, 1, "A haiku has three lines.");
            }
        }

        [Fact]
        public void AnAnswerClockRestartsTheAnswerTimer()
        {
            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Ed");
                OpenChapter(Run, 1);
                // The hard difficulty gives 10 seconds to answer.
                List<string> Screen = StartLevel(Run, 0, 3, "A haiku has three lines.");
                // The clock item's button shows its count, 3 before use and 2 after.
                Assert.Equal("3", Value(Screen, "FightingUIPanel.FunctionButton1"));
                // Seven of the ten seconds pass before the slider is read.
                System.Threading.Thread.Sleep(7000);
                // Invariant culture makes the slider's decimal point parse the same on any
                // machine.
                float Before = float.Parse(Value(Run.Show(), "QuestionsTimeSlider"), System.Globalization.CultureInfo.InvariantCulture);

                Run.Game.Send("click FightingUIPanel.FunctionButton1");
                Screen = Run.WaitShow("FightingUIPanel.FunctionButton1", "2");
                // The slider must now read under half of what it read 7 seconds in. A restarted
                // timer gives that reading; a timer still running does not.
                Assert.True(float.Parse(Value(Screen, "QuestionsTimeSlider"), System.Globalization.CultureInfo.InvariantCulture) < Before / 2);
                Assert.True(ServerLogged(Run, "GameNotifyTriggerFunctionEvent { Function=4 }"));

                // 14 seconds after the question, within 10 of the restart: still in time.
                System.Threading.Thread.Sleep(7000);
                // This answer comes 14 seconds after the question but only 7 after the restart, so
                // it is within the 10 seconds.
                Run.Answer(Screen, true);
                Run.WaitShow("QuestionsLabel", "Who wrote Hamlet?");
                Assert.True(ServerLogged(Run, "answered 1 to question 1 (answer 1): right"));
                Assert.False(ServerLogged(Run, "time is up"));
            }
        }

        [Fact]
        public void RevivingCostsCoinsAndAPlayerShortOfCoinsIsSentToTheShop()
        {
            using (GameRun Run = new GameRun())
            {
                FallInCulture(Run, "Flo");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                List<string> Screen = Run.WaitShow("QuestionsLabel", "Match each animal to its home.", 30000);
                // Reviving restores the full 130 HP and takes 600 of the player's 1000 coins,
                // leaving the 400 the server logs.
                Assert.Equal("130", Value(Screen, "PlayerHPLabel"));
                Assert.True(ServerLogged(Run, "TownPlayerEntity Money=400, HP=130"));

                // 400 coins left: the next fall offers the coin shop instead.
                Run.Answer(Screen, false);
                Run.Answer(Run.WaitShow("QuestionsLabel", "Put the seasons in order, from spring."), false);
                // The box still offers the 600-coin revive; the lack of coins is only found once
                // Yes is clicked.
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Revive for 600 coins?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "You do not have enough coins");
                // Yes on the second box leads to the coin shop instead of reviving.
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("RewardCoinPanel.Label", "1,000");
                // Only the first revive reached the server; the refused one sent no
                // ConfirmReviveEvent.
                Assert.Equal(1, Run.Server.LogLines().Count(Line => Line.Contains("ConfirmReviveEvent")));
            }
        }

        [Fact]
        public void LeavingAFightReturnsToTheListAndTheChapterWithTheRefillCountdown()
        {
            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Gus");
                OpenChapter(Run, 1);
                StartLevel(Run, 0, 3, "A haiku has three lines.");

                // No keeps the fight; yes leaves the room.
                Run.Game.Send("click FightingUIPanel.Exit");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Leave this fight?");
                Run.Game.Send("click MsgBoxYNUIPanel.NoButton");
                // No keeps the fight, and the server must not have seen any leave request.
                Assert.False(ServerLogged(Run, "LeaveRoomEvent"));
                Run.WaitShow("QuestionsLabel", "A haiku");
                Run.Game.Send("click FightingUIPanel.Exit");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Leave this fight?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");

                List<string> List = Run.WaitShow("SelectLevelUIPanel.LevelNameLabel", "1");
                Assert.True(ServerLogged(Run, "GameNotifyLeaveRoomResultEvent { Result=0 }"));
                // Entering the hard level took 5 of the 30 energy.
                Assert.Contains("EnergyLabel: 25", List);
                // The refill countdown shows as mm:ss and must read 04:xx or 05:xx.
                Assert.Matches("^TimeLabel: 0[45]:[0-5][0-9]$", List.First(Line => Line.StartsWith("TimeLabel")));
                Run.SendAndWaitLog("click SelectLevelUIPanel.CancelButton", "chapter=Function01");
                // The chapter carousel also shows the countdown once the list is cancelled, using
                // the next refill time the server logged.
                Run.WaitShow("TimeLabel");
                Assert.True(ServerLogged(Run, "NextEnergyGenerationTime="));

                // The question left open is not timed out later.
                System.Threading.Thread.Sleep(11000);
                Assert.False(ServerLogged(Run, "time is up"));
            }
        }

        [Fact]
        public void EffectsAndSoundsPlayOnClicksAndTheFightsChainOfEffectsGoesOn()
        {
            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Hal");
                // The store's Iron Sword bought and worn (town three), then back to town one.
                Run.GoToTown("HeroTown");
                Run.StoreWeapons();
                Run.Game.Send("click BuyUIPanel.BuyButton2");
                // The store's money label must show 700 after the purchase before the buy window
                // is closed.
                Run.WaitShow("BuyWindowsPanel.BuyMoneyLabel", "700");
                Run.Game.Send("click BuyWindowsPanel.BuyBagBackButton");
                Run.Open("Button1", "BagWindowsPanel.AttackLabel");
                Run.WearIronSword();
                Run.WaitShow("BagWindowsPanel.WeaponIcon", "[HM01_AT0103T01]");
                Run.Game.Send("click BagWindowsPanel.BagBackButton");
                Run.GoToTown("AdventureTown");
                OpenChapter(Run, 1);
                // The page clicks play their sounds here, so the log holds them before the level
                // slot is clicked.
                PageDownAndUp(Run);
                Run.SendAndWaitLog("click SelectLevelUIPanel.0", "effect UI_CLICKFXPrefab(Clone) plays");

                // The map's music plays; a right answer's effect and sound end, and the attack and next question follow.
                Run.SendAndWaitLog("click SelectDifficulty.LevelButton1", "sound d01SoundPrefab(Clone) plays");
                List<string> Screen = Run.WaitShow("QuestionsLabel", "A haiku has three lines.");
                Run.Answer(Screen, true);
                Run.WaitShow("QuestionsLabel", "Who wrote Hamlet?");
                // The game log is read once the next question shows, after the right answer's
                // effect, sound and attack have all played.
                string[] Log = Run.Game.LogLines();
                Assert.Contains("sound UI_QRIGHTSoundPrefab(Clone) plays", Log);
                Assert.Contains("effect UI_QRIGHTFXPrefab(Clone) plays", Log);
                Assert.Contains("effect SWORD_SLASHFXPrefab(Clone) plays", Log);
                Assert.Contains("sound SWORD_SLASHSoundPrefab(Clone) plays", Log);
                // No log line so far may report that something was not found.
                Assert.DoesNotContain(Log, Line => Line.Contains("not find"));
            }
        }

        //======================================================
        // The rules and error paths
        //======================================================

        static FightTests()
        {
            // FightAnswers and TableManager read the loaded tables. LoadTables is guarded by a
            // lock and a flag, so running it again in the same process costs nothing.
            GameRun.LoadTables();
        }

        /// <summary>
        /// These level IDs are the map number times 65536 plus the level, so 401 * 65536 + 1 is map
        /// 401, level 1, the same "401/1" the server logs.
        /// </summary>
        [Fact]
        public void ALevelForALaterPlayerLevelIsLockedOnTheServerAndItsRefusalShowsWithTheEnergyOne()
        {
            // Dynasties I opens at level 3; levels of the other period modes are open.
            Level Condition = TableManager.GetLevel(401 * 65536 + 1);
            Assert.False(FightAnswers.IsUnlocked(Condition, 2));
            Assert.True(FightAnswers.IsUnlocked(Condition, 3));
            Assert.True(FightAnswers.IsUnlocked(TableManager.GetLevel(101 * 65536 + 1), 1));
            Assert.True(FightAnswers.IsUnlocked(TableManager.GetLevel(1101 * 65536 + 2), 1));

            using (GameRun Run = new GameRun())
            {
                AlviRoTown(Run, "Ivy");
                // Science's first level needs 40 energy, more than the 30 a player holds.
                OpenChapter(Run, 4);
                // The level's energy label must show 40 before the slot is clicked, so the refusal
                // is met on the displayed cost.
                Run.WaitShow("SelectLevelUIPanel.LevelEnergyLabel", "40");
                Run.Game.Send("click SelectLevelUIPanel.0");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "Not enough energy");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.SendAndWaitLog("click SelectLevelUIPanel.CancelButton", "chapter=Function01");

                // History's first level shows open in the list, but the server refuses it at level 1.
                Run.SendAndWaitLog("drag ChapterDragUIPanel.Function01 -400,0", "chapter=Function03");
                Run.Game.Send("click ChapterDragUIPanel.Function03");
                Run.WaitShow("SelectLevelUIPanel.LevelNameLabel");
                // The client lets this level through to the difficulty box; only the server's
                // check refuses it.
                Run.SendAndWaitLog("click SelectLevelUIPanel.0", "GetSubjectLVItemData");
                Run.Game.Send("click SelectDifficulty.LevelButton1");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "This level could not be selected.");
                Assert.True(ServerLogged(Run, "level 401/1 is locked"));
                // The refusal comes before any game start event reaches the server.
                Assert.False(ServerLogged(Run, "GameStartEvent"));
            }
        }

        /// <summary>Toggles under a parent, each with its label, as the fight screen holds them; a last one without a
        /// label stands for "none" in a group.</summary>
        static List<UIToggle> Toggles(GameObject Parent, string Name, int Group)
        {
            List<UIToggle> All = new List<UIToggle>();
            // A group other than zero adds a fifth toggle with no label, so 900 gives 5 toggles
            // and 0 gives 4.
            for (int i = 1; i <= (Group != 0 ? 5 : 4); i++)
            {
                // The toggles are named Name1 to Name4 and NameNone, so a Lines holder gets Line1
                // to Line4.
                GameObject Toggle = new GameObject(i <= 4 ? Name + i : Name + "None");
                Toggle.transform.parent = Parent.transform;
                All.Add(Toggle.AddComponent<UIToggle>());
                // Each holder has its own group number, so the toggles of one side are kept apart
                // from the other sides.
                All[i - 1].group = Group;
                if (i <= 4)
                {
                    GameObject Label = new GameObject(Name + i + "Label");
                    Label.transform.parent = Toggle.transform;
                    Label.AddComponent<UILabel>();
                }
            }
            return All;
        }

        static int Shown(List<UIToggle> Toggles, string Text)
        {
            // Returns the index of the toggle whose label text is the given text, or -1 if none
            // matches. The labelless "None" toggle never matches.
            return Toggles.FindIndex(T => T.GetComponentInChildren<UILabel>() != null && T.GetComponentInChildren<UILabel>().text == Text);
        }

        [Fact]
        public void MatchAndSortAnswersAreEncodedAsTheServerChecksThemWhateverTheShuffle()
        {
            GameObject Root = new GameObject("Answers");
            try
            {
                QuestionsMatch Match = new GameObject("Match").AddComponent<QuestionsMatch>();
                Match.transform.parent = Root.transform;
                Dictionary<string, List<UIToggle>> Sides = new Dictionary<string, List<UIToggle>>();
                foreach (string Side in new[] { "Left", "Right", "Lines1", "Lines2", "Lines3", "Lines4" })
                {
                    GameObject Holder = new GameObject(Side);
                    Holder.transform.parent = Match.transform;
                    // The groups run 900 for Left, 901 for Right, and up to 905 for Lines4, since
                    // Sides.Count grows as each side is added.
                    Sides[Side] = Toggles(Holder, Side.StartsWith("Lines") ? "Line" : Side, 900 + Sides.Count);
                }
                // The panel reads its sides through these fields, which point at the holders just
                // built.
                Match.m_LeftGameObject = Match.transform.Find("Left").gameObject;
                Match.m_RightGameObject = Match.transform.Find("Right").gameObject;
                Match.m_Lines1GameObject = Match.transform.Find("Lines1").gameObject;
                Match.m_Lines2GameObject = Match.transform.Find("Lines2").gameObject;
                Match.m_Lines3GameObject = Match.transform.Find("Lines3").gameObject;
                Match.m_Lines4GameObject = Match.transform.Find("Lines4").gameObject;
                QuestionsSort Sort = new GameObject("Sort").AddComponent<QuestionsSort>();
                Sort.transform.parent = Root.transform;
                List<UIToggle> SortToggles = Toggles(Sort.gameObject, "Sort", 0);
                PlayerLoop.Frame();

                List<ushort> Sent = new List<ushort>();
                // Each panel's finish callback appends its encoded answer, so Sent fills up in the
                // order the answers are finished.
                Match.onOnMatchFinish = Answer => Sent.Add(Answer);
                Sort.OnFinish += Answer => Sent.Add(Answer);
                Question MatchQ = Questions["Match each writer to a book."];
                Question SortQ = Questions["Put the parts of a story in order."];
                string[] MatchOptions = { MatchQ.Selection1, MatchQ.Selection2, MatchQ.Selection3, MatchQ.Selection4 };
                string[] SortOptions = { SortQ.Selection1, SortQ.Selection2, SortQ.Selection3, SortQ.Selection4 };
                for (int Round = 0; Round < 4; Round++)
                {
                    // Even rounds answer rightly and odd rounds wrongly, so the right answers are
                    // checked across two separate shuffles.
                    bool Right = Round % 2 == 0;
                    // The answers in the order the server sends them; the screen shuffles them.
                    Match.SetName(new ArrayList { MatchQ.Question1, MatchQ.Question2, MatchQ.Question3, MatchQ.Question4,
                        MatchOptions[0], MatchOptions[1], MatchOptions[2], MatchOptions[3] }, true);
                    // Clearing the ticks between rounds keeps one round's taps from carrying into
                    // the next.
                    Match.CleanAllCheckBox();
                    // The digits give the option for Left1 to Left4 in turn; "4312" is a wrong
                    // order.
                    string Digits = Right ? MatchQ.Answer.ToString() : "4312";
                    for (int n = 0; n < 4; n++)
                    {
                        UICamera.Click(Sides["Left"][n].gameObject);
                        // For example, with Digits "4312" and n = 0, '4' - '1' = 3 picks
                        // MatchOptions[3]. Shown then finds which right-hand toggle displays that
                        // option after the shuffle.
                        UICamera.Click(Sides["Right"][Shown(Sides["Right"], MatchOptions[Digits[n] - '1'])].gameObject);
                    }
                    Sort.SetName(new ArrayList(SortOptions), true);
                    // The sort toggles are tapped in the order the digits give; "2413" is a wrong
                    // order.
                    Digits = Right ? SortQ.Answer.ToString() : "2413";
                    foreach (char Digit in Digits)
                        UICamera.Click(SortToggles[Shown(SortToggles, SortOptions[Digit - '1'])].gameObject);

                    // Each round adds one match answer and then one sort answer, so round 1 ends
                    // with 4 entries.
                    Assert.Equal(2 * Round + 2, Sent.Count);
                    Assert.Equal(Right, FightAnswers.IsRight(MatchQ, Sent[2 * Round]));
                    Assert.Equal(Right, FightAnswers.IsRight(SortQ, Sent[2 * Round + 1]));
                }
                // Round 0's right match is sent as the stored answer, and round 1's wrong taps are
                // sent as 4312, exactly as tapped.
                Assert.Equal((ushort)MatchQ.Answer, Sent[0]);
                Assert.Equal((ushort)4312, Sent[2]);
                // Each option once: a repeated place never counts.
                Assert.False(FightAnswers.IsRight(SortQ, 2231));
            }
            finally
            {
                // Destroying the root also destroys the panels and toggles parented under it.
                UnityEngine.Object.DestroyImmediate(Root);
            }
        }

        [Fact]
        public void WithSoundOffSoundsAreRefusedOrStoppedAndWithMusicOffMusicIsMuted()
        {
            // The manager is a shared instance, so the finally block restores both switches for
            // later users of it.
            Audio.AudioManager Manager = Audio.AudioManager.GetInstance();
            GameObject Source = new GameObject("SoundSource");
            GameObject Prefab = new GameObject("SoundPrefab");
            Prefab.AddComponent<AudioSource>();
            try
            {
                Audio.AudioEnvironmentSensor Sound = new Audio.AudioEnvironmentSensor { SourceGameObject = Source, SoundPrefab = Prefab };
                Audio.AudioEnvironmentSensor Music = new Audio.AudioEnvironmentSensor { SourceGameObject = Source, SoundPrefab = Prefab, AudioType = Audio.EAudioType.EAT_SCENE_MUSIC };
                int MusicID = 0;
                // MusicID receives the playing source's instance ID, which is used later to find
                // its AudioSource.
                Assert.True(Manager.PlayAudio(Music, "d01SoundPrefab", ref MusicID));
                Assert.True(Manager.PlayAudio(Sound, "a01SoundPrefab"));
                Assert.Equal(2, Manager.JobContainsSize());

                // Sound off: the playing sound stops, a new one is refused; the music plays on.
                Manager.Enable(Audio.EAudioType.EAT_SOUND, false);
                // The switch takes effect on Update, which stops the playing sound and leaves one
                // job.
                Manager.Update();
                Assert.Equal(1, Manager.JobContainsSize());
                Assert.False(Manager.PlayAudio(Sound, "a01SoundPrefab"));
                Assert.True(Manager.PlayAudio(Music, "d02SoundPrefab"));

                // Music off mutes it; on again, it sounds.
                AudioSource Playing = Source.GetComponentsInChildren<AudioSource>().First(A => A.GetInstanceID() == MusicID);
                Manager.Enable(Audio.EAudioType.EAT_SCENE_MUSIC, false);
                Manager.Update();
                Assert.True(Playing.mute);
                Manager.Enable(Audio.EAudioType.EAT_SCENE_MUSIC, true);
                Manager.Update();
                Assert.False(Playing.mute);
            }
            finally
            {
                Manager.Enable(Audio.EAudioType.EAT_SOUND, true);
                Manager.Enable(Audio.EAudioType.EAT_SCENE_MUSIC, true);
                Manager.Release();
                UnityEngine.Object.DestroyImmediate(Source);
                UnityEngine.Object.DestroyImmediate(Prefab);
            }
        }

        [Fact]
        public void DecliningTheReviveLosesTheFightOnTheScorePanel()
        {
            using (GameRun Run = new GameRun())
            {
                FallInCulture(Run, "Jo");
                Run.Game.Send("click MsgBoxYNUIPanel.NoButton");
                // Two questions were asked, both wrong, so EndLabel1 shows 2 and EndLabel2 shows
                // 0.
                List<string> Screen = Run.WaitShow("EndLabel1", "2", 30000);
                Assert.Equal("0", Value(Screen, "EndLabel2"));
                Assert.True(ServerLogged(Run, "ConfirmReviveEvent { Accept=False }"));
                Run.Game.WaitLogged("effect UI_LOSEFXPrefab(Clone) plays");
            }
        }
    }
}
