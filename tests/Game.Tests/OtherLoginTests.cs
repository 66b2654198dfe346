/*
 * Three tests log in by other routes and check the server log for success: a web account with
 * default start options, a Facebook login fed by a sent facebook line, and an AlviRo login chosen
 * by --login. The web-account test also checks refusal of a wrong password and the fail boxes
 * shown when the sign-in address cannot be reached. Each GameRun is disposed at the end of its
 * using block.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The web-account, Facebook and AlviRo logins, each through its sign-in stand-in.
    /// </summary>
    public class OtherLoginTests
    {
        [Fact]
        public void WebAccountSignsUpLogsInWithItsTokenAndRefusesAWrongPassword()
        {
            using (GameRun Run = new GameRun())
            {
                // No start options are given, so the default login is used. The server logs
                // success for the new address.
                Run.SignUpAndCreate("eve@test.com", "Eve");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("eve@test.com") && Line.Contains("success"));
                Run.Game.Send("quit");
                Assert.True(Run.Game.HasExited);

                Run.Start();
                Run.TypeLogin("eve@test.com", "wrong99");
                // Here a wrong password gets an OK box, unlike the yes/no box in the --login mode
                // of LoginTests.
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "Wrong account or password");
                Run.Game.Send("quit");
                Assert.True(Run.Game.HasExited);

                // The sign-in service unreachable (a closed port; the later --signin is the one taken): a login's fail box
                // shows and the form, unlocked, sends it again; a sign-up's fail box shows too.
                Run.Start("--signin", "http://127.0.0.1:" + GameRun.FreePort() + "/");
                Run.TypeLogin("eve@test.com", "secret1");
                Run.WaitShow("MsgBoxOKUIPanel.TitleLabel", "Login failed");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                // The game's www Error log line confirms that the second Enter sent the request
                // again after the first failure.
                Run.SendAndWaitLog("click LoginUIPanel.EnterButton", "www Error");
                Run.WaitShow("MsgBoxOKUIPanel.TitleLabel", "Login failed");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");
                Run.SignUp("fay@test.com", "secret1", "secret1");
                Run.WaitShow("MsgBoxOKUIPanel.TitleLabel", "Sign up");
            }
        }

        [Fact]
        public void FacebookLoginAnswersThroughTheCodesCallback()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start("--facebook", "true");
                Run.WaitShow("LoginUIPanel.AccountInput");
                // The facebook line supplies the user name. Reaching character creation shows that
                // the login went through.
                Run.Game.Send("facebook fan.one");
                Run.WaitShow("Attire.Value");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("fan.one") && Line.Contains("success"));
            }
        }

        [Fact]
        public void AlviRoLoginGoesThroughThePluginBridge()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start("--login", "ELV_ALVIRO");
                Run.WaitShow("Attire.Value");
                // Either spelling in the server log counts as the AlviRo sign-in.
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("EAT_ALVIRO") || Line.Contains("AlviRo"));
            }
        }
    }
}
