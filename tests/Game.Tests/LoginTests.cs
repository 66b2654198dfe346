/*
 * Four end-to-end tests drive the game by sent command lines and check both what shows on screen
 * and what the game and server log. They cover sign-up refusals and account creation, character
 * creation's checks, wrong-password and remember-me login, and the reconnect prompt after the
 * server stops. Each test owns a GameRun in a using block, so its processes are disposed when the
 * test ends. The steps within a test depend on order: each sign-up, login or click leaves the
 * screen that the next sent line acts on.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The login jobs, run from the start program against the game server stand-in, by typed lines.
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void SignUpRefusesMismatchAndTakenAccountsAndCreatesAnAccount()
        {
            using (GameRun Run = new GameRun())
            {
                // This --login value is given again at 78 and 90, so every start in this file's
                // tests runs the same login mode.
                Run.Start("--login", "ELVMOGU");
                // The sign-up screen's inputs show; Confirm with them empty is refused with no exception.
                Run.WaitShow("LoginUIPanel.AccountInput");
                // Waiting on the login stage's OnLeave log line confirms that the screen has
                // changed before the sign-up form's inputs are looked for.
                Run.SendAndWaitLog("click LoginUIPanel.SignUpButton", "LoginStage : OnLeave");
                Run.WaitShow("CreateIDUIPanel.RetypePasswordInput");
                Run.Game.Send("click CreateIDUIPanel.ConfirmButton");
                // An empty form is refused on the length rule. The box must be closed with OK
                // before the form's own buttons are clicked again.
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "6 to 20 characters");
                Assert.DoesNotContain(Run.Game.LogLines(), Line => Line.Contains("NullReferenceException"));
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                // Cancel leaves the form, so that SignUp here and at 37 begins from the login
                // screen.
                Run.Game.Send("click CreateIDUIPanel.CancelButton");
                Run.SignUp("amy@test.com", "secret1", "secret2");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "do not match");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                // Only the retype field is corrected to match the first password, and Confirm then
                // gets through to character creation.
                Run.Game.Send("type CreateIDUIPanel.RetypePasswordInput secret1");
                Run.Game.Send("click CreateIDUIPanel.ConfirmButton");
                // Attire.Value showing marks the character-creation screen. The next assert checks
                // that the server logged the account as created.
                Run.WaitShow("Attire.Value");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("create account amy@test.com") && Line.Contains("created"));

                // Back to the login screen, and the same account again.
                Run.Game.Send("click CharacterCreate2DUIPanel.BackButton");
                // This is the same address as at 27, so the server refuses it as a duplicate.
                Run.SignUp("amy@test.com", "secret1", "secret1");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "already exists");
            }
        }

        [Fact]
        public void CharacterCreationChecksTheNameChangesPartsAndReachesTheTown()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start();
                Run.SignUp("bea@test.com", "secret1", "secret1");
                // The screen's lines before the click are kept so the hair value can be compared
                // after it.
                List<string> Before = Run.WaitShow("Hair.Value");

                Run.Game.Send("click Hair.RightButton");
                List<string> After = Run.WaitShow("Hair.Value");
                // Find takes the first line starting with Hair.Value from each screen. The two
                // must differ.
                Assert.NotEqual(Before.Find(L => L.StartsWith("Hair.Value")), After.Find(L => L.StartsWith("Hair.Value")));

                Run.Game.Send("click MenuPanel.ConfirmButton");
                // An empty name is refused first.
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "enter a name");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.Game.Send("type Name.NameInput Beatrice");
                Run.Game.Send("click MenuPanel.ConfirmButton");
                // Beatrice has eight letters and is refused by the six-letter limit. Bea, with
                // three, is accepted at 62.
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "at most 6");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.Game.Send("type Name.NameInput Bea");
                Run.Game.Send("click MenuPanel.ConfirmButton");
                List<string> Town = Run.WaitShow("PlayerNameLabel", "Bea");
                // A new character shows level 1 as three digits, 001.
                Assert.Contains("LVLabel: 001", Town);
            }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndRememberMeLogsInByItself()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("cat@test.com", "Cat", "--login", "ELVMOGU");
                Run.Game.Send("quit");
                // The game process must have exited before Start is called again.
                Assert.True(Run.Game.HasExited);

                Run.Start("--login", "ELVMOGU");
                Run.TypeLogin("cat@test.com", "wrong99");
                // In this login mode a wrong password gets a yes/no box. Yes reconnects, and that
                // is confirmed by the game's Verify Version log line.
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "This account does not exist. Connect again?");
                Run.SendAndWaitLog("click MsgBoxYNUIPanel.YesButton", "Verify Version");
                // Only the password is retyped. The account typed at 79 stays in the form.
                Run.Game.Send("type LoginUIPanel.PasswordInput secret1");
                // The checkbox is ticked before Enter, which makes the start at 90 reach the town
                // with no typing.
                Run.Game.Send("click LoginUIPanel.CheckboxButton");
                Run.Game.Send("click LoginUIPanel.EnterButton");
                Run.WaitShow("PlayerNameLabel", "Cat");
                Run.Game.Send("quit");
                Assert.True(Run.Game.HasExited);

                // Remembered: the next start logs in with no typing.
                Run.Start("--login", "ELVMOGU");
                Run.WaitShow("PlayerNameLabel", "Cat");

                // The direct login's level screen: a subject's map tapped lists that map's levels.
                Run.SendAndWaitLog("click MainMenuBRPanel.Button1", "chapter=Function01");
                Run.Game.Send("click ChapterDragUIPanel.Function01");
                Run.WaitShow("SeletLevelVirticalClipViewPanel.NameLabel", "Literature");
                Run.Game.Send("click SeletLevelVirticalClipViewPanel.Item_0");
                Run.WaitShow("SeletLevelVirticalClipViewPanel.NameLabel", "Words I");
            }
        }

        [Fact]
        public void ALostConnectionAsksToReconnectAndNoQuits()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("dan@test.com", "Dan", "--login", "ELVMOGU");
                // Stopping the server both raises the reconnect box and returns to the login form.
                // Both are awaited before the server is started again.
                Run.StopServer();
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Could not connect to the server");
                Run.WaitShow("LoginUIPanel.AccountInput");
                Run.StartServer();
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                // Yes reconnects, and the server logs the new connection.
                Run.Server.WaitLine("connected from");

                Run.StopServer();
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "Could not connect to the server");
                Run.WaitShow("LoginUIPanel.AccountInput");
                // No ends the game instead of reconnecting.
                Run.Game.Send("click MsgBoxYNUIPanel.NoButton");
                Assert.True(Run.Game.HasExited);
            }
        }
    }
}
