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
                Run.Start();
                Run.SignUpAndCreate("eve@test.com", "secret1", "Eve");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("eve@test.com") && Line.Contains("success"));
                Run.Game.Send("quit");
                Assert.True(Run.Game.HasExited);

                Run.Start();
                Run.WaitShow("LoginUIPanel.AccountInput");
                Run.Game.Send("type LoginUIPanel.AccountInput eve@test.com");
                Run.Game.Send("type LoginUIPanel.PasswordInput wrong99");
                Run.Game.Send("click LoginUIPanel.EnterButton");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "Wrong account or password");
            }
        }

        [Fact]
        public void FacebookLoginAnswersThroughTheCodesCallback()
        {
            using (GameRun Run = new GameRun())
            {
                Run.Start("--facebook", "true");
                Run.WaitShow("LoginUIPanel.AccountInput");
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
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("EAT_ALVIRO") || Line.Contains("AlviRo"));
            }
        }
    }
}
