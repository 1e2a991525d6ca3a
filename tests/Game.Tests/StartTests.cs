/*
 * Starts the scene with TestHost and checks that the first screen is the login panel and that a
 * typed email login reaches its handler and comes back refused.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_scene_starts_on_the_login_panel_and_typed_actions_reach_its_handler()
        {
            TestHost.Start();
            string shown = TestHost.Run("wait 2", "show");
            Assert.Contains("[login] LoginHandler", shown);
            Assert.Contains("Mirror Server Login success", shown);
            Assert.Contains("User not found", TestHost.Run("type LoginHandler.emailField nobody@example.com",
                "type LoginHandler.passwordField secret123", "call LoginHandler.OnLoginBtnClick", "wait 3", "show"));
        }
    }
}
