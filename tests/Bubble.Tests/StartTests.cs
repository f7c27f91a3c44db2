/*
 * Checks that starting the game on a new test data folder loads the kernel and settles on the menu
 * scene.
 */
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using Xunit;

namespace Bubble.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartLoadsTheKernelAndMakesTheMenuTheCurrentScene()
        {
            Game.Start(TestData.NewFolder());

            Assert.True(GameApplication.Instance.isKernelLoaded);
            SceneManagerService scenes = SceneManagerService.Instance;
            Assert.IsType<MenuScene>(scenes.m_currentScene);
            // The menu must be fully settled, not still mid-transition, for the start to count as
            // complete.
            Assert.False(scenes.IsInSceneTransition);
            Assert.True(MenuScene.Instance.mainCamera.enabled);
        }
    }
}
