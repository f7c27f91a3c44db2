using System.Linq;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// Boosters in play, the +10 booster and the helper friend (job 10); the specials the boosters
    /// and the magic bottle bring (job 9) and the rules they rest on.
    /// </summary>
    public class BoosterTests
    {
        /// <summary>
        /// The items PlayWithItems unlocks before level 1 opens. Award10, which the +10 test uses,
        /// is not in this list.
        /// </summary>
        private static readonly InventoryItemType.Name[] Items =
        {
            InventoryItemType.Name.FireBubble, InventoryItemType.Name.LavaBubble, InventoryItemType.Name.BombBubble,
            InventoryItemType.Name.RainbowBuble, InventoryItemType.Name.MagicBottle
        };

        /// <summary>
        /// From the start to level 1 with the items unlocked, as their unlock dialogs leave them.
        /// </summary>
        private static GamePlayScene PlayWithItems(params string[] startDialog)
        {
            // Starts on a new save folder, then passes the title, the story and the login prompt.
            // The commands follow those screens in the order they appear.
            Game.Start(TestData.NewFolder());
            foreach (string command in new[] { "click PlayButton", "wait 2", "click StoryLineDone", "click LoginFacebookClose" })
            {
                Commands.Run(command);
            }
            // The items are unlocked on the map, before level 1 is opened, rather than through
            // each item's unlock dialog.
            foreach (InventoryItemType.Name item in Items)
            {
                Inventory().SetItemLock(item, false);
            }
            Commands.Run("click level1");
            // Extra start-dialog clicks, such as click TenBubbles, run before StartPlay. The
            // 8-second wait comes after it and before GamePlayScene.Instance is read.
            foreach (string command in startDialog.Append("click StartPlay").Append("wait 8"))
            {
                Commands.Run(command);
            }
            return GamePlayScene.Instance;
        }

        private static PlayerInventory Inventory()
        {
            return UserProfileManager.Instance.GetPlayer().m_inventory;
        }

        private static BubbleLogicEntity At(GamePlayScene scene, int x, int y)
        {
            // Gives null both for a cell with no info and for a cell without a bubble, so tests
            // read null as a cleared cell.
            return scene.gameLevel.levelData.GetLevelItemInfo(x, y)?.m_bubbleLogic;
        }

        private static void Land(GamePlayScene scene, BubbleType.Type type, BubbleColor.Color colour, int x, int y, BubbleLogicEntity hit)
        {
            BubbleLogicEntity ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(type, colour));
            Assert.True(scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, GameUtil.OffsetPointToHexPoint(x, y), hit, Vector2.up));
            StandIn.RunSeconds(2);
        }

        private static BubbleLogicEntity Replace(GamePlayScene scene, int x, int y, BubbleType.Type type)
        {
            // The cell must hold a bubble; if At returns null, this call throws a
            // NullReferenceException. The special is spawned with no colour, and two frames run
            // before it is returned.
            At(scene, x, y).DestroyBubble(0f, 0.1f);
            BubbleLogicEntity special = scene.gameLevel.SpawnVisibleBubbleAtGrid(GameUtil.OffsetPointToHexPoint(x, y), type, BubbleColor.Color.None);
            StandIn.RunFrames(2);
            return special;
        }

        private static void Recolour(BubbleLogicEntity bubble, BubbleColor.Color colour)
        {
            // Removing the bubble from the stock map before SetColor and adding it back after
            // keeps the stock map in step with the bubble's new colour.
            bubble.m_playScene.bubbleTracker.RemoveBubbleFromStockmap(bubble.m_bubbleDef);
            bubble.SetColor(colour);
            bubble.m_playScene.bubbleTracker.AddBubbleToStockmap(bubble.m_bubbleDef);
        }

        private static (int x, int y)[] Cells(string cells)
        {
            // Parses space-separated x,y pairs: "3,-3 4,-3" gives (3,-3) and (4,-3). An empty
            // string gives an empty array, which the frozen small-bomb row relies on.
            return cells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Split(',')).Select(c => (int.Parse(c[0]), int.Parse(c[1]))).ToArray();
        }

        [Theory]
        [InlineData("FireBubbleItem", InventoryItemType.Name.FireBubble, BubbleType.Type.FireBubble, true)]
        [InlineData("LavaBubbleItem", InventoryItemType.Name.LavaBubble, BubbleType.Type.LavaBubble, false)]
        [InlineData("BombBubbleItem", InventoryItemType.Name.BombBubble, BubbleType.Type.BombBubble, false)]
        [InlineData("RainbowBubleItem", InventoryItemType.Name.RainbowBuble, BubbleType.Type.RainbowBubble, false)]
        public void ATappedItemIsLoadedIntoTheShooterAndUsedUpWhenItsShotClearsBubbles(string item, InventoryItemType.Name name,
            BubbleType.Type type, bool passesThrough)
        {
            GamePlayScene scene = PlayWithItems();
            BubbleShooterManager shooter = scene.bubbleShooter;
            BubbleLogicEntity first = shooter.GetBubbleAmmoInSlot(BubbleSlotName.First);
            int bubbles = scene.gameLevel.m_bubbleLists.Count;

            Commands.Run("click " + item);
            // Clicking the item loads the special into the first slot and moves the old first
            // bubble to the second. The count stays at 3 until the shot clears bubbles.
            Assert.Equal(type, shooter.GetBubbleAmmoInSlot(BubbleSlotName.First).m_bubbleType);
            Assert.Same(first, shooter.GetBubbleAmmoInSlot(BubbleSlotName.Second));
            Assert.Equal(3, Inventory().GetItemCount(name));
            // A press and a release at the same screen point shoot the loaded item.
            Commands.Run("down 360 900");
            Commands.Run("up 360 900");
            StandIn.RunSeconds(3);

            // After the shot, one item is spent and the old first bubble is back in the first
            // slot. The queue is still 30, the base that the +10 booster raises to 40, so the
            // special took no bubble from the queue.
            Assert.Equal(2, Inventory().GetItemCount(name));
            Assert.Same(first, shooter.GetBubbleAmmoInSlot(BubbleSlotName.First));
            Assert.Equal(30, shooter.GetBubbleQueueCount());
            Assert.DoesNotContain(scene.gameLevel.m_bubbleLists, b => b.m_bubbleType == type);
            Assert.True(scene.gameLevel.m_bubbleLists.Count < bubbles);
            // Only the fire row checks the top-row cell (5,0); for the other rows passesThrough is
            // false and the check passes on its own.
            Assert.True(!passesThrough || At(scene, 5, 0) == null, "the fire burnt its way up to the top row");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheMagicBottleTurnsABoardBubbleIntoASpecialAndBlocksItsSlot(bool topRowOnly)
        {
            GamePlayScene scene = PlayWithItems();
            // Destroys every bubble with hex Y below 0, leaving the bottle only bubbles with Y of
            // 0 or more to turn.
            if (topRowOnly)
            {
                foreach (BubbleLogicEntity bubble in scene.gameLevel.m_bubbleLists.Where(b => b.m_bubbleDef.hexPoint.Y < 0).ToList())
                {
                    bubble.DestroyBubble(0f, 0.1f);
                }
                StandIn.RunFrames(2);
            }

            // Two clicks still leave a count of 2 and exactly one bottle-spawned bubble, so the
            // blocked slot takes no second use.
            Commands.Run("click MagicBottleItem");
            Commands.Run("click MagicBottleItem");

            Assert.Equal(2, Inventory().GetItemCount(InventoryItemType.Name.MagicBottle));
            Assert.True(GameObject.Find("MagicBottleItem").GetComponent<InventoryItem>().m_blocked);
            BubbleLogicEntity special = Assert.Single(scene.gameLevel.m_bubbleLists, b => b.m_spawnReason == BubbleSpawnReason.MagicBottle);
            Assert.Contains(special.m_bubbleType, new[] { BubbleType.Type.SmallBombBubble, BubbleType.Type.Award3Bubble, BubbleType.Type.LightBubble });
        }

        [Fact]
        public void TheTenBubbleBoosterAddsTenBubblesAtTheStart()
        {
            // click TenBubbles runs in the start dialog before StartPlay. The queue then holds 40,
            // against the 30 seen in the booster test, and the Award10 count reads 2.
            GamePlayScene scene = PlayWithItems("click TenBubbles");

            Assert.Equal(40, scene.bubbleShooter.GetBubbleQueueCount());
            Assert.Equal(2, Inventory().GetItemCount(InventoryItemType.Name.Award10));
        }

        [Theory]
        [InlineData(3, PipiFriendType.Allen)]
        [InlineData(4, PipiFriendType.Poppy)]
        [InlineData(5, PipiFriendType.Leno)]
        [InlineData(6, PipiFriendType.Joey)]
        public void InSuperModeATapOnTheHelperFriendUsesItsSkillOnce(int level, PipiFriendType friend)
        {
            // Each level is paired with the friend unlocked before it opens. FriendTouch must be
            // absent until super mode is reached.
            GamePlayScene scene = TestData.OpenLevel(level, () => PipiFriendHelper.Unlock(friend));
            Assert.Equal(friend, Object.FindObjectOfType<PipiHelperEntity>().m_helperName);
            Assert.Null(GameObject.Find("FriendTouch"));
            // Calling AddCombo SuperModeCount times reaches super mode; two frames then pass
            // before the board is read.
            for (int i = 0; i < scene.comboTracker.SuperModeCount; i++)
            {
                scene.comboTracker.AddCombo();
            }
            StandIn.RunFrames(2);
            // The board's colours are joined into one string, so any colour the skill changes
            // makes the later string differ.
            string board = string.Join(",", scene.gameLevel.m_bubbleLists.Select(b => b.m_bubbleColor));

            Commands.Run("click FriendTouch");
            StandIn.RunSeconds(2);

            Assert.NotEqual(board, string.Join(",", scene.gameLevel.m_bubbleLists.Select(b => b.m_bubbleColor)));
            // FriendTouch is gone again after one use, which is how "once" is checked.
            Assert.Null(GameObject.Find("FriendTouch"));
        }

        /// <summary>
        /// A shot special lands at (5,-4) under (5,-3); a board special replaces (5,-3) and a
        /// plain bubble lands under it.
        /// </summary>
        [Theory]
        [InlineData(BubbleType.Type.BombBubble, true, false, "3,-3 4,-3 5,-3 6,-3 4,-2 5,-2 6,-2", "5,-1 2,-3 7,-3 3,-2 7,-2")]
        [InlineData(BubbleType.Type.SmallBombBubble, false, false, "5,-3 4,-3 6,-3 5,-2 6,-2 5,-4", "4,-2 7,-2 3,-3 7,-3")]
        [InlineData(BubbleType.Type.SmallBombBubble, false, true, "", "5,-3 4,-3 6,-3 5,-2 6,-2")]
        [InlineData(BubbleType.Type.LightBubble, false, false, "0,-3 4,-3 5,-3 6,-3 9,-3 5,-4", "0,-2 5,-2 10,-2")]
        [InlineData(BubbleType.Type.LavaBubble, true, false, "5,-3", "")]
        public void EachSpecialClearsItsShapeAndScoresAsACombo(BubbleType.Type type, bool shot, bool frozen, string gone, string kept)
        {
            // In the bomb row, the shot at (5,-4) clears the seven listed cells of rows -3 and -2,
            // while (2,-3), (7,-3), (3,-2), (7,-2) and (5,-1) stay. That is how far its reach is
            // checked on each side.
            GamePlayScene scene = TestData.OpenLevel(1);
            if (shot)
            {
                Land(scene, type, BubbleColor.Color.None, 5, -4, At(scene, 5, -3));
            }
            else
            {
                BubbleLogicEntity special = Replace(scene, 5, -3, type);
                // With Ice on the board special it stays on the board, and all five of its
                // neighbours listed as kept must remain.
                if (frozen)
                {
                    special.AddAttr(BubbleAttrType.Ice);
                }
                Land(scene, BubbleType.Type.RegularBubble, BubbleColor.Color.Color8, 5, -4, special);
            }

            // Every gone cell must be empty and every kept cell occupied; an empty list adds no
            // check.
            Assert.All(Cells(gone), c => Assert.Null(At(scene, c.x, c.y)));
            Assert.All(Cells(kept), c => Assert.NotNull(At(scene, c.x, c.y)));
            // The special's type must be gone from the board unless it was frozen. Every row, the
            // frozen one included, expects exactly one combo.
            Assert.Equal(frozen, scene.gameLevel.m_bubbleLists.Any(b => b.m_bubbleType == type));
            Assert.Equal(1, scene.comboTracker.ComboCount);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ARainbowMatchesNeighboursOfAnyColourButNotFrozenOnes(bool frozen)
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            // All bubbles become Color3 first. Then (4,-3) and (5,-3) get two colours of their
            // own, so no plain colour match can explain their clearing.
            foreach (BubbleLogicEntity bubble in scene.gameLevel.m_bubbleLists)
            {
                Recolour(bubble, BubbleColor.Color.Color3);
            }
            Recolour(At(scene, 4, -3), BubbleColor.Color.Color1);
            Recolour(At(scene, 5, -3), BubbleColor.Color.Color2);
            if (frozen)
            {
                At(scene, 5, -3).AddAttr(BubbleAttrType.Ice);
            }

            Land(scene, BubbleType.Type.RainbowBubble, BubbleColor.Color.None, 5, -4, At(scene, 5, -3));

            // With nothing frozen, the rainbow and both odd-coloured bubbles are all cleared; with
            // Ice on (5,-3), all three cells still hold a bubble.
            Assert.Equal(frozen, At(scene, 4, -3) != null);
            Assert.Equal(frozen, At(scene, 5, -3) != null);
            Assert.Equal(frozen, At(scene, 5, -4) != null);
        }

        [Fact]
        public void AnInvincibleGhostSurvivesABombBesideIt()
        {
            GamePlayScene scene = TestData.OpenLevel(5);
            // Level 5 must contain a ghost bubble, or First throws.
            BubbleLogicEntity ghost = scene.gameLevel.m_bubbleLists.First(b => b.m_bubbleType == BubbleType.Type.GhostBubble);
            HexPoint beside = ghost.m_bubbleDef.hexPoint + HexPoint.MainDirections[0];
            // The neighbour in MainDirections[0] is cleared so the bomb can be attached there
            // against the ghost.
            scene.gameLevel.levelData.GetLevelItemInfo(beside).m_bubbleLogic.DestroyBubble(0f, 0.1f);
            StandIn.RunFrames(2);

            BubbleLogicEntity bomb = scene.bubbleShooter.InstanceBubbleAmmo(BubbleType.Type.BombBubble);
            Assert.True(scene.bubbleMananger.AttachPlayerBubbleToGrid(bomb, beside, ghost, Vector2.up));
            StandIn.RunSeconds(2);

            // The ghost stays alive and on the grid while the bomb itself is used up.
            Assert.True(ghost.m_isAlive);
            Assert.True(ghost.m_isAttachedToGrid);
            Assert.False(bomb.m_isAlive);
        }
    }
}
