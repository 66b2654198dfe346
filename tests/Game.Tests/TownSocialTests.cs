/*
 * Tests the town's social screens end to end, with server state set up by extra players. A Player
 * wraps a game client built from ClientComponents: it connects to the port in the run's config,
 * creates the account and character if they are new, and advances by calling Cnt.Update inside
 * Pump and Settle. Tests open players to send mail, invite, fight or run GM commands, then close
 * them. The typed-line game then logs in as that account or another to check the screens, while
 * the server's log confirms what the requests did. WaitLines polls the game's `show` output, and
 * NextDay moves the server's clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using ClientComponents;
using EntityLibrary;
using Peldevio;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    /// <summary>
    /// A second player on the same server, through the core's own code: a game client built from ClientComponents,
    /// with the tables its components read.
    /// </summary>
    sealed class Player : IDisposable
    {
        /// <summary>
        /// This initialiser runs after the static constructor, so the core is initialised and the
        /// tables are loaded before any client is created.
        /// </summary>
        public readonly GameClient Cnt = ClientFactory.CreateGameClient();

        /// <summary>
        /// Runs once, before the first Player is constructed, however many tests build players.
        /// </summary>
        static Player()
        {
            // Subscribes a handler that ignores every log call from the core.
            PeldevioDebug.OnLog += (Level, Scope, Text) => { };
            Initialization.Init();
            GameRun.LoadTables();
        }

        /// <summary>Logs in to the run's server as the account (made, with its character, if new).</summary>
        public Player(GameRun Run, string Account, string Name)
        {
            // Reads the port from the first file in the data folder's Resources that matches
            // *Config.xml.txt, taking the first Port="digits" attribute, e.g. Port="5055" gives
            // 5055. If there is no such file the array index throws, and if there is no match
            // int.Parse fails on the empty group.
            int Port = int.Parse(Regex.Match(File.ReadAllText(Directory.GetFiles(Path.Combine(Run.DataPath, "Resources"), "*Config.xml.txt")[0]), "Port=\"(\\d+)\"").Groups[1].Value);
            // Init comes before Connect, and the wait that follows blocks until the client reports
            // ECS_CONNECTED or 15 seconds pass.
            Cnt.Init();
            Cnt.Connect("127.0.0.1", Port);
            Pump(() => Cnt.CurrentState == Peldevio.Client.EClientState.ECS_CONNECTED);
            // -1 means no reply yet. The handler is attached before CreateAccount so the reply
            // cannot be missed, and it stays attached for the client's life.
            int Created = -1;
            Cnt.OnCreateAccount += Result => Created = Result;
            Cnt.CreateAccount(Account, "secret1");
            // Only a non-negative result is awaited; its value is not inspected, so Login follows
            // whatever the server answered.
            Pump(() => Created >= 0);
            Cnt.Login(Account, "secret1");
            // A refused login never reaches ECS_AUTHENTICATION_SUCCESS, so it surfaces as Pump's
            // timeout.
            Pump(() => Cnt.CurrentState == Peldevio.Client.EClientState.ECS_AUTHENTICATION_SUCCESS);
            Cnt.SelectCharacter();
            // After SelectCharacter, the client either asks for a character to be created or goes
            // straight to ECS_LOGIN. Only the first case creates one, which lets the same account
            // be opened again later in a test.
            Pump(() => Cnt.CurrentState == Peldevio.Client.EClientState.ECS_CREATE_CHARACTER || Cnt.CurrentState == Peldevio.Client.EClientState.ECS_LOGIN);
            if (Cnt.CurrentState == Peldevio.Client.EClientState.ECS_CREATE_CHARACTER)
                Cnt.CreateCharacter(Name, 5001, 4001, 2001, 3001, 1001);
            // Waits for all three components' player entities, so ID, Sections and the tests'
            // casts of the Town entity never meet a null right after construction.
            Pump(() => Cnt.Town.GetPlayerEntity() != null && Cnt.Society.GetPlayerEntity() != null && Cnt.Mail.GetPlayerEntity() != null);
        }

        /// <summary>The player invites the other, who accepts; the player sees the friend.</summary>
        public void Befriend(Player Invitee)
        {
            // Both clients must be open. The invitee pumps until exactly one request waits, and
            // the inviter until exactly one friend is listed, so this assumes neither had pending
            // requests or friends before.
            Cnt.Society.InviteFriend(Invitee.ID);
            Invitee.Pump(() => Invitee.Cnt.Society.WaitAgreedCount == 1);
            Invitee.Cnt.Society.RespondFriend(ID, true);
            Pump(() => Cnt.Society.FriendCount == 1);
        }

        /// <summary>
        /// Read afresh on each use from the Town entity, so it works only while this client's
        /// session is open; tests copy it into a local before closing the player.
        /// </summary>
        public ulong ID { get { return Cnt.Town.GetPlayerEntity().ID.GetID(); } }

        /// <summary>The player's id as the invite page shows it: four sections of five digits.</summary>
        public string[] Sections { get { return Cnt.Society.GetSectionID(ID).ConvertAll(Each => Each.ToString("D5")).ToArray(); } }

        /// <summary>
        /// A level fight of the TownComponent (Literature, Words I, easy), each question answered right from the server's
        /// question bank, to its end (the score, the reward, then game over).
        /// </summary>
        public void FightLevel()
        {
            // Locals shared with the three handlers through closures; 0 stands for "no question
            // received".
            ushort Asked = 0;
            bool Started = false, Over = false;
            TownComponent.OnEventHandler OnQuestion = Evt => Asked = Evt.CastTo<GameNotifyQuestionEvent>().Number;
            TownComponent.OnGameHandler OnStart = () => Started = true, OnOver = () => Over = true;
            // The handlers are attached before the selections, so a start or question event that
            // arrives during them is still caught.
            Cnt.Town.OnQuestionEvent += OnQuestion;
            Cnt.Town.OnGameStart += OnStart;
            Cnt.Town.OnGameOver += OnOver;
            // Four selections in this order, then a wait for the game-start event; without it the
            // first RequestQuestion could come before the game exists.
            Cnt.Town.SelectGameMode(0);
            Cnt.Town.SelectMap(101);
            Cnt.Town.SelectLevel(1);
            Cnt.Town.SelectDifficulty(1);
            Pump(() => Started);
            while (!Over)
            {
                // Reset each round so a stale number from the last question is not answered twice.
                Asked = 0;
                Cnt.Town.RequestQuestion();
                // Stops waiting when either a question arrives or the game ends. The loop then
                // exits on Over, having answered nothing in that round.
                Pump(() => Asked != 0 || Over);
                if (Asked != 0)
                    Cnt.Town.SendAnswer((ushort)GameRun.Questions.Values.First(Q => Q.Number == Asked).Answer);
                // Lets the answer's reply, and any game-over event, arrive before the next
                // request.
                Settle();
            }
            // Detaching matters because FightLevel may run several times on one client. Left
            // attached, old closures would keep writing the locals of earlier calls.
            Cnt.Town.OnQuestionEvent -= OnQuestion;
            Cnt.Town.OnGameStart -= OnStart;
            Cnt.Town.OnGameOver -= OnOver;
        }

        /// <summary>Runs the client until the condition holds.</summary>
        public void Pump(Func<bool> Done)
        {
            // Done is checked before any Update, so a condition that already holds returns at
            // once. Otherwise it updates every 10 ms for up to 15 seconds.
            Stopwatch Clock = Stopwatch.StartNew();
            while (!Done())
            {
                if (Clock.ElapsedMilliseconds > 15000) throw new TimeoutException("the player's client did not get there");
                Cnt.Update();
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs the client a little, so what it sent is answered.</summary>
        public void Settle()
        {
            // A fixed 50 rounds of Update, about half a second, used when there is no condition to
            // wait on.
            for (int i = 0; i < 50; i++) { Cnt.Update(); Thread.Sleep(10); }
        }

        /// <summary>
        /// Settling before Close gives the last requests, such as SendGift or a GM command, time to
        /// be answered before the session ends. Several tests rely on this when a using block
        /// closes.
        /// </summary>
        public void Dispose() { Settle(); Cnt.Close(); }
    }

    /// <summary>
    /// The town's mail, friends, rank, achievements, scholarship, login gift, system menu and quit, run from the start
    /// program against the game server stand-in, by typed lines; other players are clients of the core (Player).
    /// </summary>
    public class TownSocialTests
    {
        /// <summary>Repeats `show` until the key's lines are the texts, in that order.</summary>
        static void WaitLines(GameRun Run, string Key, params string[] Texts)
        {
            Stopwatch Clock = Stopwatch.StartNew();
            List<string> Found;
            // Compares the key's values joined in order, so order matters and no Texts means
            // waiting until the key has no lines at all. Values comes from GameRun through the
            // static import.
            while (string.Join("\n", Found = Values(Run.Show(), Key)) != string.Join("\n", Texts))
            {
                // After 20 seconds it gives up, putting the last values found in the message.
                if (Clock.ElapsedMilliseconds > 20000) throw new TimeoutException(Key + ": " + string.Join(", ", Found));
                Thread.Sleep(200);
            }
        }

        /// <summary>The server's clock moves a day on, from its console.</summary>
        static void NextDay(GameRun Run)
        {
            // Sends `day` on the server's console and waits for its confirmation, so the next
            // login falls on a new day.
            Run.Server.Send("day");
            Run.Server.WaitLine("day(s) on");
        }

        [Fact]
        public void MailListsSystemMailAndGiftsAndClaimsTheirAttachments()
        {
            using (GameRun Run = new GameRun())
            {
                // Both sessions must be open together: Befriend pumps both clients, and the gift
                // needs them to be friends.
                using (Player Bob = new Player(Run, "bob@test.com", "Bob"))
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                {
                    Bob.Befriend(Ann);
                    Bob.Cnt.Society.SendGift(Ann.ID, 1);
                }
                // Waits until the server has stored the gift before Ann's game login, so her mail
                // list already holds it.
                Run.Server.WaitLogged("created MailGiftEntity");

                Run.LogIn("ann@test.com", "Ann");
                Run.GoToTown("CommunityTown");
                // In CommunityTown the second button is Mail, after Friend.
                Run.Game.Send("click MainMenuBRPanel.Button2");
                // The system tab opens first, listing the login gift with one mail of 50.
                List<string> Screen = Run.WaitShow("PanelClipView.MessageLabel", "Day 1: 100 coins.");
                Assert.Contains("PanelClipView.InfoLabel: 100 coins", Screen);
                Assert.Contains("PanelWindow.CountLabel: 1/50", Screen);

                Run.Game.Send("click PanelClipView.MailItem");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Take the attachment?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                // The count dropping to 0/50 and the server's destroyed entity both show the claim
                // removed the mail.
                Run.WaitShow("PanelWindow.CountLabel", "0/50");
                Run.Server.WaitLogged("destroyed MailEntity");

                // Gift mail lies on the society tab, apart from system mail.
                Run.Game.Send("click TabPanel.SocietyButton");
                Screen = Run.WaitShow("PanelClipView.MessageLabel", "Bob sent you a gift.");
                Assert.Contains("PanelClipView.InfoLabel: 100 coins", Screen);
                Run.Game.Send("click PanelClipView.MailItem");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Take the attachment?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("PanelWindow.CountLabel", "0/50");
                Run.Server.WaitLogged("destroyed MailGiftEntity");
            }
        }

        [Fact]
        public void FriendsAreInvitedListedSortedGivenGiftsRemovedAndRequestsRejected()
        {
            using (GameRun Run = new GameRun())
            {
                // Bob and Cat are left open without using so their Sections can be read while
                // connected; Cat is closed by hand later, Bob after his removal.
                Player Bob = new Player(Run, "bob@test.com", "Bob");
                Player Cat = new Player(Run, "cat@test.com", "Cat");
                string[] BobID = Bob.Sections, CatID = Cat.Sections;
                ulong AnnID, DanID;
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                    AnnID = Ann.ID;
                using (Player Dan = new Player(Run, "dan@test.com", "Dan"))
                {
                    DanID = Dan.ID;
                    // Dan's invite waits for Ann while she is offline; closing Dan's session
                    // afterwards leaves only the request.
                    Dan.Cnt.Society.InviteFriend(AnnID);
                }
                // Cat goes offline here, which is why she sorts as away later; the variable is
                // reused when she reconnects.
                Cat.Dispose();

                Run.LogIn("ann@test.com", "Ann");
                Run.GoToTown("CommunityTown");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                Run.WaitShow("CountLabel", "0/50");

                // The confirm page lists the request waiting for Ann; she rejects it.
                Run.Game.Send("click ConfirmTab");
                Run.WaitShow("ConfirmPanel.InfoLabel1", "Dan");
                Run.Game.Send("click ConfirmPanel.RejectButton");
                // The rejection names the inviter, Dan, as HostID with Agree=False.
                Run.Server.WaitLogged("SocietyRequestAgreeEvent { HostID=" + DanID + ", Agree=False }");
                Assert.DoesNotContain(Run.WaitShow("CountLabel", "0/50"), Line => Line.StartsWith("ConfirmPanel.InfoLabel1"));

                // Search by ID and invite, then the invitees answer.
                Run.Game.Send("click InviteTab");
                // The invite page is ready once it shows Ann's own id in its fourth field.
                Run.WaitShow("ID4", AnnID.ToString("D5"));
                foreach (string[] ID in new[] { BobID, CatID })
                {
                    // Types the friend's four five-digit sections into Input1 to Input4, in order.
                    for (int i = 0; i < 4; i++) Run.Game.Send("type Input" + (i + 1) + " " + ID[i]);
                    Run.Game.Send("click SearchButton");
                    Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "to be your friend?");
                    Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                        // ID == BobID compares array references, which holds because the loop
                        // walks the same arrays stored in BobID and CatID.
                        Run.Server.WaitLogged("SocietyRequestInviteEvent { InviteeID=" + (ID == BobID ? Bob.ID : Cat.ID) + " }");
                }
                // Bob, still online, answers the invite from his client.
                Bob.Pump(() => Bob.Cnt.Society.WaitAgreedCount == 1);
                Bob.Cnt.Society.RespondFriend(AnnID, true);
                // Cat reconnects under the same account to accept; her session closes, settled, at
                // the end of the using.
                using (Cat = new Player(Run, "cat@test.com", "Cat"))
                    Cat.Cnt.Society.RespondFriend(AnnID, true);
                // The first friend completes "Have a friend"; its box is closed.
                Run.WaitShow("MsgBoxYNIconUIPanel.ContentLabel", "Friendly");
                // No closes the achievement box so the tabs can be clicked again.
                Run.Game.Send("click MsgBoxYNIconUIPanel.NoButton");

                // The list, sorted by who is online: Cat (away) before Bob, then the other way round.
                Run.Game.Send("click ListTab");
                Run.WaitShow("CountLabel", "2/50");
                // The first click puts the offline friend first and the second reverses the order;
                // WaitLines checks both orders exactly.
                Run.Game.Send("click SortOnlineButton");
                WaitLines(Run, "ListPanel.InfoLabel1", "Cat", "Bob");
                Run.Game.Send("click SortOnlineButton");
                WaitLines(Run, "ListPanel.InfoLabel1", "Bob", "Cat");
                // Bob's level-up shows in Ann's list while he is online.
                Bob.Cnt.TriggerCommand(new[] { "town", "setlevel", "5" });
                WaitLines(Run, "ListPanel.InfoLabel2", "LV5", "LV1");

                // A gift to Bob, then to all (Cat only: Bob has had his today).
                Run.Game.Send("click GiftTab");
                Run.WaitShow("FriendPanel.InfoLabel1", "Bob");
                Run.Game.Send("click ItemPanel.1");
                Run.Game.Send("click FriendPanel.SendButton");
                Run.Server.WaitLogged("SocietyRequestGiftEvent { FriendID=" + Bob.ID + ", GiftID=1 }");
                Run.Game.Send("click SendAllButton");
                // FriendID=0 is what send-all logs.
                Run.Server.WaitLogged("SocietyRequestGiftEvent { FriendID=0, GiftID=1 }");
                // Each friend's next gift waits (GiftTime): both had theirs.
                Run.Server.WaitLogged("created MailGiftEntity");
                // Exactly two society updates carry GiftTime: one for Bob's single gift, one for
                // Cat's from send-all.
                Assert.Equal(2, Array.FindAll(Run.Server.LogLines(), Line => Line.Contains("updated SocietyEntity") && Line.Contains("GiftTime=")).Length);

                // Bob is removed.
                Run.Game.Send("click ListTab");
                Run.WaitShow("ListPanel.InfoLabel1", "Bob");
                Run.Game.Send("click ListPanel.RemoveButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Remove Bob from your friends?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                // After removal only Cat remains, and the count reads 1/50.
                Assert.Equal(new[] { "Cat" }, Values(Run.WaitShow("CountLabel", "1/50"), "ListPanel.InfoLabel1"));
                Bob.Dispose();

                // The return: the town's menu is back, and opens the list again.
                Run.Game.Send("click ReturnButton");
                // After Return the town menu shows and no friend-list count remains on screen.
                Assert.DoesNotContain(Run.WaitShow("MainMenuBRPanel.NameSprite", "[Friend]"), Line => Line.StartsWith("CountLabel"));
                Run.Game.Send("click MainMenuBRPanel.Button1");
                Run.WaitShow("CountLabel", "1/50");
            }
        }

        [Fact]
        public void FriendRequestIsAcceptedWithTheConfirmPagesAcceptButton()
        {
            // Bob stays connected for the whole test so he can see Ann's acceptance.
            using (GameRun Run = new GameRun())
            using (Player Bob = new Player(Run, "bob@test.com", "Bob"))
            {
                ulong AnnID;
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                    AnnID = Ann.ID;
                Bob.Cnt.Society.InviteFriend(AnnID);
                // Waits until the server has the invite, so Ann's confirm page lists Bob when she
                // logs in.
                Run.Server.WaitLogged("SocietyRequestInviteEvent { InviteeID=" + AnnID + " }");

                Run.LogIn("ann@test.com", "Ann");
                Run.GoToTown("CommunityTown");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                Run.Game.Send("click ConfirmTab");
                Run.WaitShow("ConfirmPanel.InfoLabel1", "Bob");
                Run.Game.Send("click ConfirmPanel.AcceptButton");
                // Ann's accept in the game must reach Bob's client, which then names her as the
                // friend.
                Bob.Pump(() => Bob.Cnt.Society.FriendCount == 1);
                Assert.Equal("Ann", Bob.Cnt.Society.GetSocietyEntity(AnnID).TargetName);
                Run.Game.Send("click ListTab");
                Run.WaitShow("ListPanel.InfoLabel1", "Bob");
            }
        }

        [Fact]
        public void RankShowsTheTopTenWithThePlayersOwnRowAndThePKRank()
        {
            using (GameRun Run = new GameRun())
            {
                // Bob's two won fights raise his row above the new players'.
                using (Player Bob = new Player(Run, "bob@test.com", "Bob"))
                {
                    // Two full fights, each to game over, give Bob the top score; the using closes
                    // him after the second.
                    Bob.FightLevel();
                    Bob.FightLevel();
                }
                // Cat is only created, giving a third new player with no score.
                using (new Player(Run, "cat@test.com", "Cat")) { }
                Run.SignUpAndCreate("ann@test.com", "Ann");
                Run.GoToTown("HonorTown");
                Run.Game.Send("click MainMenuBRPanel.Button3");
                List<string> Screen = Run.WaitShow("RankWindowPanel.NameInfoLabel", "Ann");
                // Four rows: Bob, Ann, Cat, then a last row holding Ann's own rank.
                Assert.Equal(new[] { "1", "2", "3", "3" }, Values(Screen, "RankWindowPanel.OrderLabel"));
                // Equal scores: the player comes first among them; the last row is the player's own rank.
                Assert.Equal(new[] { "Bob", "Ann", "Cat", "Ann" }, Values(Screen, "RankWindowPanel.NameInfoLabel"));
                // Value takes the first matching line, here Bob's row at the top.
                Assert.Equal("800", Value(Screen, "RankWindowPanel.FractionLabel"));
                Assert.Contains(Screen, Line => Line.StartsWith("RankWindowPanel.RemainingTimerLabel: Resets in "));

                // The PVP chapter's rank button: back in town, the PK score list.
                Run.Game.Send("click ReturnPanel.ReturnButton");
                Run.GoToTown("PKTown");
                // Waits for the game's own log to say the town stage was left before pressing the
                // PVP chapter's rank button.
                Run.SendAndWaitLog("click MainMenuBRPanel.Button2", "TownStage : OnLeave");
                Run.Game.Send("click UIDraggablePanel.1VS1Button2");
                // The PK list is asked for with RankType=1.
                Run.Server.WaitLogged("RankRequestRankingListEvent { RankType=1 }");
                Run.WaitShow("RankWindowPanel.NameInfoLabel", "Ann");
            }
        }

        [Fact]
        public void AchievementsListFilterAndPageAndACompletedOneShowsItsBox()
        {
            using (GameRun Run = new GameRun())
            {
                // A new player has none completed: the completed filter empties the list.
                Run.SignUpAndCreate("bob@test.com", "Bob");
                Run.GoToTown("HonorTown");
                Run.Game.Send("click MainMenuBRPanel.Button2");
                Run.WaitShow("AchievementPanel.Content", "Have 2000 coins.");
                // A new player has nothing completed, so the filter must leave no content lines.
                Run.Game.Send("click CompletedButton");
                WaitLines(Run, "AchievementPanel.Content");

                // Ann's third login day completes "Log in on three days": the tracker asks, the server reports it.
                new Player(Run, "ann@test.com", "Ann").Dispose();
                NextDay(Run);
                new Player(Run, "ann@test.com", "Ann").Dispose();
                NextDay(Run);
                Run.LogIn("ann@test.com", "Ann");
                Run.WaitShow("MsgBoxYNIconUIPanel.ContentLabel", "Regular");
                Assert.Contains(Run.Show(), Line => Line == "MsgBoxYNIconUIPanel.TitleLabel: Achievement complete");
                // The server logs the completion request for achievement 4.
                Run.Server.WaitLogged("TownRequestCompleteAchievementEvent { AchievementID=4 }");
                Run.Game.Send("click MsgBoxYNIconUIPanel.NoButton");

                Run.GoToTown("HonorTown");
                Run.Game.Send("click MainMenuBRPanel.Button2");
                List<string> Screen = Run.WaitShow("AchievementPanel.Content", "Have 2000 coins.");
                // The first page has three entries, none reached, so their names show as ???.
                Assert.Equal(new[] { "???", "???", "???" }, Values(Screen, "AchievementPanel.Name"));
                Run.Game.Send("click NextButton");
                Assert.Equal("Regular", Value(Run.WaitShow("AchievementPanel.Content", "Log in on three days."), "AchievementPanel.Name"));
                Run.Game.Send("click PreviousButton");
                Run.WaitShow("AchievementPanel.Content", "Have 2000 coins.");
                Run.Game.Send("click CompletedButton");
                // With the filter on, only the completed achievement is listed.
                WaitLines(Run, "AchievementPanel.Content", "Log in on three days.");

                // The return: the town's menu is back, and opens the list again, unfiltered.
                Run.Game.Send("click AchievementPanel.ReturnButton");
                Run.WaitShow("MainMenuBRPanel.NameSprite", "[Achievement]");
                Run.Game.Send("click MainMenuBRPanel.Button2");
                Run.WaitShow("AchievementPanel.Content", "Have 2000 coins.");
            }
        }

        [Fact]
        public void FightRewardsLevelUpTheScholarshipWhichItsScreenShows()
        {
            using (GameRun Run = new GameRun())
            {
                // Won fights raise Ann to level 2; the town component then asks for the scholarship that level reaches.
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                    for (int Fights = 0; Fights < 3 && Ann.Cnt.Town.GetPlayerEntity().CastTo<TownPlayerEntity>().Level < 2; Fights++)
                        Ann.FightLevel();
                // Both the upgrade request and the stored Scholarship=2 are awaited before Ann
                // logs in, so the screen reads the new value.
                Run.Server.WaitLogged("TownRequestUpgradeScholarshipEvent { ScholarshipID=2 }");
                Run.Server.WaitLogged("Scholarship=2");

                Run.LogIn("ann@test.com", "Ann");
                Run.GoToTown("HonorTown");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                List<string> Screen = Run.WaitShow("ScholarshipPanel.Name", "Student");
                // Five ranks, the two reached named and the rest hidden; the content gives the
                // next rank's terms.
                Assert.Equal(new[] { "Pupil", "Student", "???", "???", "???" }, Values(Screen, "ScholarshipPanel.Name"));
                Assert.Contains("ScholarshipPanel.Content: Reach level 3 and save 2000 coins.", Screen);

                // The return: the town's menu is back, and opens the list again, refilled.
                Run.Game.Send("click ScholarshipPanel.ReturnButton");
                Run.WaitShow("MainMenuBRPanel.NameSprite", "[Scholarship]");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                // Reopening refills the list to the same five rows.
                Assert.Equal(5, Values(Run.WaitShow("ScholarshipPanel.Name", "Student"), "ScholarshipPanel.Name").Count);
            }
        }

        [Fact]
        public void LoginGiftShowsTheDaysAndTheSpecialGiftOnANewLoginDay()
        {
            using (GameRun Run = new GameRun())
            {
                // A new player's tutorial ends as it starts (the finished bit of UserFlag).
                Run.SignUpAndCreate("ann@test.com", "Ann");
                // Waits for the stored flag before the clock moves, so the tutorial's finish is
                // saved on day one.
                Run.Server.WaitLogged("UserFlag=1");
                NextDay(Run);
                Run.LogIn("ann@test.com", "Ann");
                List<string> Screen = Run.WaitShow("SpecialGift.Msg", "Day 2");
                // Seven daily gifts are listed by name, with the special gift's progress below.
                Assert.Equal(new[] { "Coins", "Energy", "Potions", "Coins", "Energy", "Coins", "Gems" }, Values(Screen, "GiftPanel.Name"));
                Assert.Contains("SpecialGift.Name: Small Potion", Screen);
                Assert.Contains("SpecialGift.Msg: 1 more days for the special gift", Screen);

                // The return: the town's carousel is back.
                Run.Game.Send("click GiftPanel.ReturnButton");
                // Reaching PKTown shows the carousel works again after the gift screen.
                Run.GoToTown("PKTown");
            }
        }

        [Fact]
        public void SystemMenuShowsHelpPrivacyAndCreditsDisablesBindAndContactAndLogsOut()
        {
            using (GameRun Run = new GameRun())
            {
                // Extra start arguments pass a country to the game.
                Run.SignUpAndCreate("ann@test.com", "Ann", "--country", "ECV_TAIWAN");
                Run.GoToTown("SystemTown");
                Run.Game.Send("click MainMenuBRPanel.Button1");
                Assert.Equal(new[] { "Bind account", "Log out", "Other" }, Values(Run.WaitShow("ClipViewPanel.Label", "Other"), "ClipViewPanel.Label"));
                // Item 1, Bind account, only shows the not-open box and leaves the menu as it was.
                Run.Game.Send("click ClipViewPanel.CloneItem 1");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "This function is not open yet.");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.WaitShow("ClipViewPanel.Label", "Bind account");
                // Item 3, Other, opens the submenu whose items include Privacy and Credits.
                Run.Game.Send("click ClipViewPanel.CloneItem 3");
                Run.WaitShow("ClipViewPanel.Label", "Credits");

                // In Other, item 2 is not open, item 3 shows the privacy text and item 4 the
                // credits.
                Run.Game.Send("click ClipViewPanel.CloneItem 2");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "This function is not open yet.");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.WaitShow("ClipViewPanel.Label", "Privacy");
                Run.Game.Send("click ClipViewPanel.CloneItem 3");
                Run.WaitShow("MsgBoxOKBigUIPanel.UILabel", "We keep your account name");
                Run.Game.Send("click MsgBoxOKBigUIPanel.OKButton");
                Run.WaitShow("ClipViewPanel.Label", "Credits");
                Run.Game.Send("click ClipViewPanel.CloneItem 4");
                Assert.Contains("MsgBoxOKBigUIPanel.UILabel: Game design: the Quamezo team / Art: the Quamezo art team / Thank you for playing!", Run.WaitShow("MsgBoxOKBigUIPanel.TitleLabel", "Credits"));
                Run.Game.Send("click MsgBoxOKBigUIPanel.OKButton");

                // Help: the eight sub-menus of the Guide table, one's entries, one entry's text.
                Run.WaitShow("ClipViewPanel.Label", "Help");
                // Help lists eight sub-menus; item 6 holds two entries, and entry 2 shows its
                // text.
                Run.Game.Send("click ClipViewPanel.CloneItem 1");
                Assert.Equal(8, Values(Run.WaitShow("ClipViewPanel.Label", "Rank"), "ClipViewPanel.Label").Count);
                Run.Game.Send("click ClipViewPanel.CloneItem 6");
                Assert.Equal(new[] { "Friends", "Gifts" }, Values(Run.WaitShow("ClipViewPanel.Label", "Gifts"), "ClipViewPanel.Label"));
                Run.Game.Send("click ClipViewPanel.CloneItem 2");
                Run.WaitShow("MsgBoxOKBigUIPanel.UILabel", "Send a gift to a friend once a day.");
                Run.Game.Send("click MsgBoxOKBigUIPanel.OKButton");
                Run.WaitShow("ClipViewPanel.Label", "Gifts");

                // Back up to the main menu; log out: the login screen, connected again.
                Run.Game.Send("click CommonMenuUIPanel.CancelButton");
                Run.WaitShow("ClipViewPanel.Label", "Rank");
                Run.Game.Send("click CommonMenuUIPanel.CancelButton");
                Run.WaitShow("ClipViewPanel.Label", "Credits");
                Run.Game.Send("click CommonMenuUIPanel.CancelButton");
                Run.WaitShow("ClipViewPanel.Label", "Log out");
                Run.Game.Send("click ClipViewPanel.CloneItem 2");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Log out of the game?");
                // Counts the server's connections so far; after logout the next one logged must be
                // one more, showing the game connected again.
                int Connections = Array.FindAll(Run.Server.LogLines(), Line => Line.Contains("connected from")).Length;
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("LoginUIPanel.AccountInput");
                Run.Server.WaitLogged("#" + (Connections + 1) + " connected from");
            }
        }

        [Fact]
        public void TheBackKeyAsksAndYesShutsTheGameDown()
        {
            using (GameRun Run = new GameRun())
            {
                // An Android player reads its bundles from its APK's assets, here its data folder's.
                Directory.CreateSymbolicLink(Path.Combine(Run.DataPath, "assets"), Path.Combine(GameRun.Root, "start", "AssetBundles"));
                Run.SignUpAndCreate("ann@test.com", "Ann", "--platform", "Android");
                // Escape is sent as a key, as the device's back key would be.
                Run.Game.Send("key Escape");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Quit the game?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Assert.True(Run.Game.HasExited);
            }
        }

        [Fact]
        public void ClaimingAnItemIntoAFullBagShowsTheBagFullBox()
        {
            using (GameRun Run = new GameRun())
            {
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                {
                    // 28 more stacks of potions fill the function bag (30); then a mail with two potions (the console's sendmail).
                    Ann.Cnt.Town.GMAddItem(6011, 280);
                    // Waits until the function bag holds 30 stacks, so the mailed potions cannot
                    // fit.
                    Ann.Pump(() => Ann.Cnt.Town.GetPlayerEntity().CastTo<TownPlayerEntity>().m_ItemEntityes[EItemType.EIT_FUNCTION].Count == 30);
                    Ann.Cnt.TriggerCommand(new[] { "mail", "sendmail", "6011", "2" });
                }
                Run.Server.WaitLogged("created MailEntity");

                Run.LogIn("ann@test.com", "Ann");
                Run.GoToTown("CommunityTown");
                Run.Game.Send("click MainMenuBRPanel.Button2");
                Run.WaitShow("PanelClipView.InfoLabel", "Small Potion x2");
                // The potion mail is the second item in the list.
                Run.Game.Send("click PanelClipView.MailItem 2");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Take the attachment?");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("MsgBoxOKUIPanel.TitleLabel", "CONFIRM");
                // Both mails are still there, 2/50, after the bag-full box.
                Assert.Contains("PanelWindow.CountLabel: 2/50", Run.Show());
                // The bag-full box is shown by the client: no mail operation request ever reached
                // the server.
                Assert.DoesNotContain(Run.Server.LogLines(), Line => Line.Contains("MailRequestOperationEvent"));
            }
        }
    }
}
