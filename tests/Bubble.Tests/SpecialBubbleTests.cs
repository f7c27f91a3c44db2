using System.Collections.Generic;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// The board's special bubbles (job 9) and the match and hang rules they rest on.
    /// </summary>
    public class SpecialBubbleTests
    {
        /// <summary>
        /// A bubble of a colour the board lacks, shot straight up, lands under the special bubble
        /// at the bottom of the middle column.
        /// </summary>
        [Theory]
        [InlineData(7, -6, BubbleType.Type.Award3Bubble, 0, 32)]
        [InlineData(8, -6, BubbleType.Type.WoodBubble, 1, 29)]
        [InlineData(9, -4, BubbleType.Type.DragonShieldBubble, 0, 29)]
        public void AShotLandingNextToASpecialBubbleSetsItOff(int level, int row, BubbleType.Type type, int health, int queue)
        {
            GamePlayScene scene = TestData.OpenLevel(level);
            LevelData board = scene.gameLevel.levelData;
            Assert.Equal(type, board.GetLevelItemInfo(5, row).m_bubbleLogic.m_bubbleType);
            int count = scene.bubbleTracker.GetCount(type);
            BubbleColor.Color absent = BubbleColor.Color.Color1;
            while (scene.bubbleTracker.GetCount(new BubbleTypeColor(BubbleType.Type.RegularBubble, absent)) > 0)
            {
                absent++;
            }
            scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First).SetColor(absent);

            Commands.Run("down 360 900");
            Commands.Run("up 360 900");
            StandIn.RunSeconds(3);

            BubbleItem left = board.GetLevelItemInfo(5, row);
            Assert.Equal(health, left == null ? 0 : left.m_bubbleLogic.m_health);
            Assert.Equal(health > 0 ? count : count - 1, scene.bubbleTracker.GetCount(type));
            Assert.Equal(queue, scene.bubbleShooter.GetBubbleQueueCount());
        }

        /// <summary>
        /// After a shot that matches nothing, each bubble on the ring of level 8's windmill stands
        /// on the next ring cell.
        /// </summary>
        [Fact]
        public void AShotTurnsTheWindmillRingOneCell()
        {
            GamePlayScene scene = TestData.OpenLevel(8);
            LevelData board = scene.gameLevel.levelData;
            List<Vector2Int> ring = scene.bubbleTracker.ActiveWindmillBubbleList.First.Value.m_chain;
            List<BubbleItem> before = ring.ConvertAll(cell => board.GetLevelItemInfo(cell.x, cell.y));
            Assert.Equal(9, before.FindAll(item => item != null).Count);
            scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First).SetColor(BubbleColor.Color.Color5);

            Commands.Run("down 360 900");
            Commands.Run("up 360 900");
            StandIn.RunSeconds(3);

            for (int i = 0; i < ring.Count; i++)
            {
                HexPoint next = GameUtil.OffsetPointToHexPoint(ring[(i + 1) % ring.Count]);
                Assert.Same(before[i], board.GetLevelItemInfo(next));
                Vector2 shown = before[i].m_bubbleLogic.transform.position;
                Assert.True((shown - scene.gameLevel.CubicToWorldPosition(next)).sqrMagnitude < 1e-6f);
            }
        }

        /// <summary>
        /// Three bubbles in a row below the board of level 1, apart from it: the one at the end
        /// starts the search, the middle one decides how far it goes.
        /// </summary>
        [Theory]
        [InlineData(BubbleType.Type.RegularBubble, BubbleType.Type.RegularBubble, 0u, 3)]
        [InlineData(BubbleType.Type.RegularBubble, BubbleType.Type.RegularBubble, 1u, 1)]
        [InlineData(BubbleType.Type.RegularBubble, BubbleType.Type.RegularBubble, 2u, 3)]
        [InlineData(BubbleType.Type.RegularBubble, BubbleType.Type.ChameleonBubble, 0u, 3)]
        [InlineData(BubbleType.Type.RainbowBubble, BubbleType.Type.RegularBubble, 0u, 3)]
        [InlineData(BubbleType.Type.RegularBubble, BubbleType.Type.Grid1AnimBubble, 0u, 1)]
        public void AMatchTakesSameColouredRegularAndChameleonBubblesButNeitherIceNorGroups(BubbleType.Type start,
            BubbleType.Type middle, uint attr, int matched)
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            BubbleColor.Color colour = BubbleColor.Color.Color2;
            BubbleLogicEntity from = Spawn(scene, 5, -6, start, start == BubbleType.Type.RainbowBubble ? BubbleColor.Color.None : colour);
            Spawn(scene, 4, -6, middle, colour).AddAttr((BubbleAttrType)attr);
            Spawn(scene, 3, -6, BubbleType.Type.RegularBubble, colour);
            var match = new List<BubbleLogicEntity>();

            Assert.True(scene.bubbleFinder.FindMatchBubble(from, match));
            Assert.Equal(matched, match.Count);
        }

        /// <summary>
        /// A rainbow below the board of level 1 between two colours, and under both a bubble of the
        /// colour looked at last: the search reaches it from its own colour.
        /// </summary>
        [Fact]
        public void ARainbowMatchTakesABubbleThatFailedAgainstTheOtherColourFirst()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            HexPoint cell = GameUtil.OffsetPointToHexPoint(5, -5);
            BubbleLogicEntity from = scene.gameLevel.SpawnVisibleBubbleAtGrid(cell, BubbleType.Type.RainbowBubble, BubbleColor.Color.None);
            scene.gameLevel.SpawnVisibleBubbleAtGrid(cell + HexPoint.SouthEast, BubbleType.Type.RegularBubble, BubbleColor.Color.Color1);
            scene.gameLevel.SpawnVisibleBubbleAtGrid(cell + HexPoint.SouthWest, BubbleType.Type.RegularBubble, BubbleColor.Color.Color2);
            scene.gameLevel.SpawnVisibleBubbleAtGrid(cell + HexPoint.SouthWest + HexPoint.SouthEast, BubbleType.Type.RegularBubble,
                BubbleColor.Color.Color2);
            var match = new List<BubbleLogicEntity>();

            Assert.True(scene.bubbleFinder.FindMatchBubble(from, match));
            Assert.Equal(4, match.Count);
        }

        /// <summary>
        /// A bubble lands below the board of level 1 under a wood bubble and a plain one: only the
        /// wood loses a life, and only the wood is reported damaged.
        /// </summary>
        [Fact]
        public void OnlyTheNeighbourThatLostALifeIsReportedDamaged()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            HexPoint cell = GameUtil.OffsetPointToHexPoint(5, -6);
            BubbleLogicEntity wood = scene.gameLevel.SpawnVisibleBubbleAtGrid(cell + HexPoint.NorthEast, BubbleType.Type.WoodBubble, BubbleColor.Color.None);
            scene.gameLevel.SpawnVisibleBubbleAtGrid(cell + HexPoint.NorthWest, BubbleType.Type.RegularBubble, BubbleColor.Color.Color1);
            var results = new List<BubbleHitResult>();
            scene.OnEvent<OnPlayerBubblePreMatchEvent>().Subscribe(e => results.AddRange(e.hitResults));
            BubbleLogicEntity ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(BubbleType.Type.RegularBubble, BubbleColor.Color.Color2));

            Assert.True(scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, cell, wood, Vector2.up));
            StandIn.RunFrames(2);

            Assert.Equal(2, results.Count);
            Assert.All(results, r => Assert.Equal(r.bubbleLogic == wood, r.IsDamgedByHit));
        }

        /// <summary>
        /// A bubble hangs from a bubble below the board of level 1; the check keeps what an anchor
        /// holds and drops the rest, a group bubble as a whole, saved.
        /// </summary>
        [Theory]
        [InlineData(BubbleType.Type.DragonShieldBubble, true, false)]
        [InlineData(BubbleType.Type.DragonShieldBubble, false, true)]
        [InlineData(BubbleType.Type.Grid3AnimBubble, false, true)]
        public void OnlyBubblesJoinedToTheTopOrToAnAnchorStayOnTheBoard(BubbleType.Type type, bool anchor, bool falls)
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            BubbleLogicEntity holder = Spawn(scene, 5, -6, type, BubbleColor.Color.None);
            BubbleLogicEntity hanging = Spawn(scene, 6, -6, BubbleType.Type.RegularBubble, BubbleColor.Color.Color1);
            if (anchor)
            {
                scene.bubbleFinder.AddHangSearchPoint(holder.m_bubbleDef);
            }

            scene.bubbleFinder.UpdateHangBubble();

            Assert.Equal(falls, !holder.m_isAttachedToGrid);
            Assert.Equal(falls, !hanging.m_isAttachedToGrid);
            Assert.NotNull(scene.gameLevel.levelData.GetLevelItemInfo(5, 0));
            var animal = holder.m_bubbleActor as MultiGridAnimBubbleRender;
            Assert.True(animal == null || !animal.ShowGridBubble);
        }

        private static BubbleLogicEntity Spawn(GamePlayScene scene, int x, int y, BubbleType.Type type, BubbleColor.Color colour)
        {
            return scene.gameLevel.SpawnVisibleBubbleAtGrid(GameUtil.OffsetPointToHexPoint(x, y), type, colour);
        }
    }
}
