using Astrea;
using Xunit;

namespace Game.Tests
{
    // The first launch asks for consent and plays the intro; a later one goes to the menu.
    public class LaunchTests
    {
        [Fact]
        public void FirstLaunchAsksConsentPlaysIntroThenLaterLaunchesGoStraightToTheMenu()
        {
            string dataPath = TestGame.Start();
            Assert.NotNull(Start.Commands.Find("AnalyticsAgreementPanel"));

            TestGame.Type("click Yes");
            Assert.Equal(GameScenesUtils.INTRO_CUTSCENE, TestGame.SceneIndex);

            TestGame.Type("click Skip");
            Assert.Equal(GameScenesUtils.MAIN_MENU, TestGame.SceneIndex);

            TestGame.Start(dataPath);
            Assert.Equal(GameScenesUtils.MAIN_MENU, TestGame.SceneIndex);
            Assert.Null(Start.Commands.Find("AnalyticsAgreementPanel"));
        }
    }
}
