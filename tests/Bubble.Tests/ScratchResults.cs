using System.Linq;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Bubble.Tests
{
    public class ScratchResults
    {
        private readonly ITestOutputHelper o;
        public ScratchResults(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            Game.Start(TestData.NewFolder());
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = 1 });
            StandIn.RunSeconds(5);
            GamePlayScene scene = GamePlayScene.Instance;
            for (int i = 0; i < 40 && !scene.gameMode.m_gamePlayTarget.isTargetAcquired; i++)
            {
                BubbleLogicEntity low = scene.gameLevel.m_bubbleLists.Where(b => b.m_isAlive && b.m_bubbleDef != null)
                    .OrderBy(b => b.m_bubbleDef.hexPoint.Y).First();
                Vector2Int p = GameUtil.HexPointToOffsetPoint(low.m_bubbleDef.hexPoint);
                BubbleLogicEntity ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(BubbleType.Type.RegularBubble, low.m_bubbleColor));
                bool ok = scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, GameUtil.OffsetPointToHexPoint(p.x, p.y - 1), null, Vector2.up);
                StandIn.RunSeconds(2);
                o.WriteLine($"{i}: at {p.x},{p.y - 1} {low.m_bubbleColor} ok={ok} count={scene.gameLevel.m_bubbleLists.Count}");
            }
            o.WriteLine("state " + scene.gameMode.m_curGameState);
            StandIn.RunSeconds(15);
            o.WriteLine("state " + scene.gameMode.m_curGameState + " dialogs " + Object.FindObjectOfType<SolneDex.Bubble.Dialog.DialogManager>().getVisibleDialogType());
            o.WriteLine("score " + scene.scoreManager.Score + " queue " + scene.bubbleShooter.GetBubbleQueueCount() + " stars " + scene.playSceneUI.uiProgressBar.GetNumStarReached() + " hearts " + UserProfileManager.Instance.GetPlayer().GetHealthCount());
            Commands.Run("click WinContinue");
            StandIn.RunSeconds(10);
            var lm = LevelManagerService.Instance;
            o.WriteLine("scene " + SceneManagerService.Instance.m_currentScene + " stars1 " + lm.getLevelStatus(1).stars + " best " + lm.getLevelStatus(1).bestScore + " lock2 " + lm.getLevelStatus(2).isLocked + " last " + lm.getLastUnlockLevel() + " dialogs " + Object.FindObjectOfType<SolneDex.Bubble.Dialog.DialogManager>().getVisibleDialogType());
            o.WriteLine(System.IO.File.ReadAllText(System.IO.Directory.GetFiles(Application.persistentDataPath, "LevelUserInfo*", System.IO.SearchOption.AllDirectories)[0]));
        }
    }
}
