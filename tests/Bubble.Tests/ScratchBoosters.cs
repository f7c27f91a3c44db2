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
    public class ScratchBoosters
    {
        private readonly ITestOutputHelper o;
        public ScratchBoosters(ITestOutputHelper o) { this.o = o; }
        void Log(string s)
        {
            var scene = GamePlayScene.Instance;
            var inv = UserProfileManager.Instance.GetPlayer().m_inventory;
            o.WriteLine($"{s}: t={StandIn.Now:F1} state={scene?.gameMode?.m_curGameState} queue={scene?.bubbleShooter?.GetBubbleQueueCount()} bubbles={scene?.gameLevel?.m_bubbleLists.Count} first={scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First)?.m_bubbleType} second={scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.Second)?.m_bubbleType} fire={inv.GetItemCount(InventoryItemType.Name.FireBubble)} lava={inv.GetItemCount(InventoryItemType.Name.LavaBubble)} bomb={inv.GetItemCount(InventoryItemType.Name.BombBubble)} rainbow={inv.GetItemCount(InventoryItemType.Name.RainbowBuble)} bottle={inv.GetItemCount(InventoryItemType.Name.MagicBottle)} combo={scene.comboTracker.ComboCount} score={scene.scoreManager.Score}");
        }

        [Theory]
        [InlineData("FireBubbleItem")]
        [InlineData("LavaBubbleItem")]
        [InlineData("BombBubbleItem")]
        [InlineData("RainbowBubleItem")]
        [InlineData("MagicBottleItem")]
        public void Explore(string item)
        {
            Game.Start(TestData.NewFolder());
            foreach (var c in new[] { "click PlayButton", "wait 2", "click StoryLineDone", "click LoginFacebookClose"}) Commands.Run(c);
            var inv = UserProfileManager.Instance.GetPlayer().m_inventory;
            foreach (InventoryItemType.Name n in new[] { InventoryItemType.Name.FireBubble, InventoryItemType.Name.LavaBubble, InventoryItemType.Name.BombBubble, InventoryItemType.Name.RainbowBuble, InventoryItemType.Name.MagicBottle })
                inv.SetItemLock(n, false);
            foreach (var c in new[] { "click level1", "click StartPlay", "wait 6" }) Commands.Run(c);
            Log("start");
            Commands.Run("click " + item);
            Log("clicked");
            Commands.Run("down 360 900");
            Commands.Run("up 360 900");
            Log("shot");
            StandIn.RunSeconds(4);
            Log("after");
            for (int i = 0; i < 8; i++) { Commands.Run("down 300 700"); Commands.Run("up 300 700"); }
            StandIn.RunSeconds(4);
            Log("after8");
            var counts = GamePlayScene.Instance.gameLevel.m_bubbleLists.GroupBy(b => b.m_bubbleType).Select(g => g.Key + "=" + g.Count());
            o.WriteLine(string.Join(" ", counts));
        }
            [Theory]
        [InlineData(3, PipiFriendType.Allen)]
        [InlineData(4, PipiFriendType.Poppy)]
        [InlineData(5, PipiFriendType.Leno)]
        [InlineData(6, PipiFriendType.Joey)]
        public void Friend(int level, PipiFriendType friend)
        {
            Game.Start(TestData.NewFolder());
            StandIn.RunSeconds(3);
            PipiFriendHelper.Unlock(friend);
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = level });
            StandIn.RunSeconds(6);
            var scene = GamePlayScene.Instance;
            Log("start");
            o.WriteLine("helper " + Object.FindObjectOfType<PipiHelperEntity>()?.transform.parent?.name + " touch " + (GameObject.Find("FriendTouch") != null));
            for (int i = 0; i < 6; i++) scene.comboTracker.AddCombo();
            StandIn.RunFrames(2);
            o.WriteLine("super " + scene.comboTracker.m_isSuperMode + " touch " + (GameObject.Find("FriendTouch") != null));
            var colours = string.Join(",", scene.gameLevel.m_bubbleLists.Select(b => (int)b.m_bubbleColor));
            o.WriteLine(colours);
            Commands.Run("click FriendTouch");
            Log("tapped");
            StandIn.RunSeconds(3);
            Log("after");
            o.WriteLine(string.Join(",", scene.gameLevel.m_bubbleLists.Select(b => (int)b.m_bubbleColor)));
            o.WriteLine("touch " + (GameObject.Find("FriendTouch") != null));
        }

        [Fact]
        public void Ten()
        {
            Game.Start(TestData.NewFolder());
            foreach (var c in new[] { "click PlayButton", "wait 2", "click StoryLineDone", "click LoginFacebookClose", "click level1", "click TenBubbles", "click StartPlay", "wait 12" }) Commands.Run(c);
            Log("ten");
        }
            [Theory]
        [InlineData(1, BubbleType.Type.SmallBombBubble, 5, -3)]
        [InlineData(1, BubbleType.Type.LightBubble, 5, -3)]
        [InlineData(5, BubbleType.Type.SmallBombBubble, 5, -3)]
        [InlineData(5, BubbleType.Type.BombBubble, 5, -3)]
        public void Board(int level, BubbleType.Type type, int x, int y)
        {
            Game.Start(TestData.NewFolder());
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = level });
            StandIn.RunSeconds(5);
            var scene = GamePlayScene.Instance;
            var board = scene.gameLevel.levelData;
            for (int yy = 0; yy >= -5; yy--) { var row = ""; for (int xx = 0; xx < 11; xx++) { var it = board.GetLevelItemInfo(xx, yy); row += it == null ? "." : it.m_bubbleLogic.m_bubbleType == BubbleType.Type.RegularBubble ? ((int)it.m_bubbleLogic.m_bubbleColor).ToString() : it.m_bubbleLogic.m_bubbleType.ToString().Substring(0,2); } o.WriteLine(row); }
            var p = GameUtil.OffsetPointToHexPoint(x, y);
            board.GetLevelItemInfo(x, y).m_bubbleLogic.DestroyBubble(0, 0.1f);
            scene.gameLevel.SpawnVisibleBubbleAtGrid(p, type, BubbleColor.Color.None);
            StandIn.RunFrames(2);
            Log("placed");
            var ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(BubbleType.Type.RegularBubble, BubbleColor.Color.Color8));
            o.WriteLine("attach " + scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, GameUtil.OffsetPointToHexPoint(x, y - 1), null, Vector2.up));
            StandIn.RunSeconds(3);
            Log("after");
            for (int yy = 0; yy >= -5; yy--) { var row = ""; for (int xx = 0; xx < 11; xx++) { var it = board.GetLevelItemInfo(xx, yy); row += it == null ? "." : it.m_bubbleLogic.m_bubbleType == BubbleType.Type.RegularBubble ? ((int)it.m_bubbleLogic.m_bubbleColor).ToString() : it.m_bubbleLogic.m_bubbleType.ToString().Substring(0,2); } o.WriteLine(row); }
        }
            [Fact]
        public void Ghost()
        {
            Game.Start(TestData.NewFolder());
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = 5 });
            StandIn.RunSeconds(5);
            var scene = GamePlayScene.Instance;
            var ghost = scene.gameLevel.m_bubbleLists.First(b => b.m_bubbleType == BubbleType.Type.GhostBubble);
            var n = ghost.m_bubbleDef.hexPoint + HexPoint.MainDirections[0];
            var nb = scene.gameLevel.levelData.GetLevelItemInfo(n);
            o.WriteLine("ghost " + ghost.m_bubbleDef.hexPoint + " n " + nb?.m_bubbleLogic.m_bubbleType);
            nb.m_bubbleLogic.DestroyBubble(0, 0.1f);
            var bomb = scene.gameLevel.SpawnVisibleBubbleAtGrid(n, BubbleType.Type.SmallBombBubble, BubbleColor.Color.None);
            StandIn.RunFrames(2);
            bomb.OnPlayerBubbleAttached(null);
            StandIn.RunSeconds(2);
            o.WriteLine("ghost alive " + ghost.m_isAlive + " state " + scene.gameMode.m_curGameState);
        }
            [Fact]
        public void Rainbow()
        {
            Game.Start(TestData.NewFolder());
            SceneManagerService.Instance.LoadScene(SceneInfo.Type.GamePlay, new PlaySceneEntrySettings { LevelIndex = 1 });
            StandIn.RunSeconds(5);
            var scene = GamePlayScene.Instance;
            var board = scene.gameLevel.levelData;
            foreach (var b in scene.gameLevel.m_bubbleLists) b.SetColor(BubbleColor.Color.Color3);
            board.GetLevelItemInfo(4,-3).m_bubbleLogic.SetColor(BubbleColor.Color.Color1);
            board.GetLevelItemInfo(5,-3).m_bubbleLogic.SetColor(BubbleColor.Color.Color2);
            scene.OnEvent<OnPlayerBubblePreMatchEvent>().Subscribe(e => o.WriteLine("pre " + e.bubble.m_bubbleType + " match " + e.hasMatch + " " + e.matchResult.Count));
            var ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(BubbleType.Type.RainbowBubble, BubbleColor.Color.None));
            o.WriteLine("attach " + scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, GameUtil.OffsetPointToHexPoint(5, -4), board.GetLevelItemInfo(5,-3).m_bubbleLogic, Vector2.up));
            StandIn.RunSeconds(2);
            for (int yy = 0; yy >= -5; yy--) { var row = ""; for (int xx = 0; xx < 11; xx++) { var it = board.GetLevelItemInfo(xx, yy); row += it == null ? "." : it.m_bubbleLogic.m_bubbleType == BubbleType.Type.RegularBubble ? ((int)it.m_bubbleLogic.m_bubbleColor).ToString() : it.m_bubbleLogic.m_bubbleType.ToString().Substring(0,2); } o.WriteLine(row); }
        }
    }
}
