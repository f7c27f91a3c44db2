/*
 * Drives GamePlayScene on the StandIn clock and checks the state it leaves behind. Most tests open
 * a real level through TestData.OpenLevel and then act on it: they feed pointer commands, land
 * bubbles straight on the grid, or let time pass, and read the board, shooter, trackers and
 * published events. The other tests build a lone component after StandIn.Reset, such as a score
 * pop-up, a spine actor, a timer manager or a scene loader, and set its private fields by name
 * through Wire. The hex tests use a bare HexMap with 1 by 1.15 cells to check conversion,
 * neighbour spacing, snapping and long-row width.
 */
using System.Collections;
using System.Collections.Generic;
using BubbleHost;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Xunit;

namespace Bubble.Tests
{
    /// <summary>
    /// GamePlayScene: level load per mode, aiming, shooting, flight, landing and swapping (jobs 6
    /// and 7), and the hex geometry and snap rule they rest on.
    /// </summary>
    public class GamePlayTests
    {
        /// <summary>
        /// Each row gives a level, the mode and win target it must load, its starting bubble count,
        /// one bubble type and how many of that type the tracker should hold. Level 1 is expected
        /// to hold no ghost bubbles and level 5 one.
        /// </summary>
        [Theory]
        [InlineData(1, LevelDefinition.GameMode.CLASSIC, typeof(CollectionGameTarget), 42, BubbleType.Type.GhostBubble, 0)]
        [InlineData(3, LevelDefinition.GameMode.HIT, typeof(HitGameTarget), 42, BubbleType.Type.DragonShieldBubble, 2)]
        [InlineData(4, LevelDefinition.GameMode.SAVE, typeof(SaveAnimalGameTarget), 34, BubbleType.Type.Grid3AnimBubble, 1)]
        [InlineData(5, LevelDefinition.GameMode.WHEEL, typeof(SaveGhostGameTarget), 53, BubbleType.Type.GhostBubble, 1)]
        public void OpeningALevelBuildsTheBoardOfItsModeReadyToShoot(int level, LevelDefinition.GameMode mode, System.Type target,
            int bubbles, BubbleType.Type type, int count)
        {
            GamePlayScene scene = TestData.OpenLevel(level);

            // OpenLevel returns only after five seconds of intro, so play must already be allowed.
            Assert.True(scene.IsPlayerCanPlay);
            Assert.Equal(mode, scene.gameMode.mode);
            Assert.IsType(target, scene.gameMode.m_gamePlayTarget);
            Assert.Equal(bubbles, scene.gameLevel.m_bubbleLists.Count);
            Assert.Equal(count, scene.bubbleTracker.GetCount(type));
            // Every listed level starts with 30 bubbles queued and both front slots filled.
            Assert.Equal(30, scene.bubbleShooter.GetBubbleQueueCount());
            Assert.NotNull(scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First));
            Assert.NotNull(scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.Second));
            Assert.True(scene.CanPlayerShoot());
            Assert.Null(GameObject.Find("Halo"));
            // The bubble manager's visible rect must equal the level's play area once loading is
            // done.
            Assert.Equal(scene.gameLevel.m_playArea, scene.bubbleMananger.m_visibleRect);
        }

        [Fact]
        public void DraggingAimsAndReleasingShootsABubbleThatSticksToTheBoardAndTheNextOneCanBeSwapped()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            BubbleShooterManager shooter = scene.bubbleShooter;
            var shots = new List<OnShootBubbleEvent>();
            var attached = new List<OnPlayerBubbleAttachedEvent>();
            // The listeners are attached before any input, so every shoot and landing event in the
            // test is recorded.
            scene.OnEvent<OnShootBubbleEvent>().Subscribe(e => shots.Add(e));
            scene.OnEvent<OnPlayerBubbleAttachedEvent>().Subscribe(e => attached.Add(e));
            // Both slots are captured first, so the later asserts can tell a swap from a refill by
            // reference.
            BubbleLogicEntity first = shooter.GetBubbleAmmoInSlot(BubbleSlotName.First);
            BubbleLogicEntity second = shooter.GetBubbleAmmoInSlot(BubbleSlotName.Second);

            // A press and release at one point with no drag between them is expected to swap the
            // two front slots, not fire.
            Commands.Run("down 194 192");
            Commands.Run("up 194 192");
            Assert.Same(second, shooter.GetBubbleAmmoInSlot(BubbleSlotName.First));
            Assert.Same(first, shooter.GetBubbleAmmoInSlot(BubbleSlotName.Second));

            // Pressing at this point starts aiming: the guide dots are drawn and the turret angle
            // follows the pointer, here 45 degrees.
            Commands.Run("down 60 537");
            Assert.NotEmpty(scene.GetComponentInChildren<ShooterIndicatorDrawer>().m_dots);
            Assert.Equal(45f, shooter.m_bubbleTurret.m_shooterAngle, 0);
            Commands.Run("up 60 537");

            // One shot publishes two shoot events, first with isFinished false and then true. Both
            // carry the bubble that moved into the first slot when the slots were swapped.
            Assert.Equal(new[] { false, true }, shots.ConvertAll(e => e.isFinished));
            Assert.All(shots, e => Assert.Same(second, e.bubbleLogic));
            OnPlayerBubbleAttachedEvent landing = Assert.Single(attached);
            Assert.Same(second, landing.bubbleAmmo);
            Assert.True(landing.velocity.x > 0f, "the bubble bounced off the left wall");
            // The queue drops from 30 to 29. The bubble that was swapped back moves up to the
            // first slot, and a new one fills the second.
            Assert.Equal(29, shooter.GetBubbleQueueCount());
            Assert.Same(first, shooter.GetBubbleAmmoInSlot(BubbleSlotName.First));
            Assert.NotNull(shooter.GetBubbleAmmoInSlot(BubbleSlotName.Second));
            // The guide dots are cleared once the bubble has been fired.
            Assert.Empty(scene.GetComponentInChildren<ShooterIndicatorDrawer>().m_dots);
        }

        [Fact]
        public void ThreeOfAColourPopAndABubbleCutOffFromTheBoardFallsIntoABucketAndScores()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            LevelData board = scene.gameLevel.levelData;
            // Level 1 is expected to hold two bubbles of one colour at offsets (0,-3) and (1,-3),
            // and the next assert checks that layout.
            BubbleColor.Color colour = board.GetLevelItemInfo(0, -3).m_bubbleLogic.m_bubbleColor;
            Assert.Equal(colour, board.GetLevelItemInfo(1, -3).m_bubbleLogic.m_bubbleColor);
            // The filler only has to differ from the pair, so one of two fixed colours is picked.
            BubbleColor.Color other = colour == BubbleColor.Color.Color1 ? BubbleColor.Color.Color2 : BubbleColor.Color.Color1;

            // The off-colour bubble at (1,-5) goes down first. The matching bubble at (1,-4) then
            // makes a group of three, and when that group pops the filler is left cut off and
            // falls.
            Land(scene, other, 1, -5);
            Land(scene, colour, 1, -4);
            // Four seconds covers the pop, the fall and the catch in a bucket.
            StandIn.RunSeconds(4);

            Assert.Null(board.GetLevelItemInfo(0, -3));
            Assert.Null(board.GetLevelItemInfo(1, -3));
            Assert.Null(board.GetLevelItemInfo(1, -4));
            Assert.Null(board.GetLevelItemInfo(1, -5));
            // Level 1 starts with 42 bubbles, and 2 landed makes 44. Removing 3 popped and 1
            // fallen leaves 38.
            Assert.Equal(38, scene.gameLevel.m_bubbleLists.Count);
            Assert.Equal(1, scene.comboTracker.ComboCount);
            Assert.True(scene.scoreManager.Score >= 10, "the bucket scored the catch");
            // Nothing may still hang under hangRoot once the fall is over.
            Assert.Equal(0, scene.levelTransform.hangRoot.transform.childCount);
        }

        /// <summary>
        /// Puts a new regular bubble of the given colour straight into an offset cell, as if a shot
        /// had landed there, with no aiming or flight. The attach must succeed, and two frames let
        /// the scene react to it.
        /// </summary>
        private static void Land(GamePlayScene scene, BubbleColor.Color colour, int x, int y)
        {
            BubbleLogicEntity ammo = scene.bubbleShooter.InstanceBubbleAmmo(new BubbleTypeColor(BubbleType.Type.RegularBubble, colour));
            Assert.True(scene.bubbleMananger.AttachPlayerBubbleToGrid(ammo, GameUtil.OffsetPointToHexPoint(x, y), null, Vector2.up));
            StandIn.RunFrames(2);
        }

        [Fact]
        public void TheSnapTakesTheFreeCellUnderTheBubbleAndRefusesATakenOne()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            GameLevel level = scene.gameLevel;
            BubbleRender ammo = scene.bubbleShooter.GetBubbleAmmoInSlot(BubbleSlotName.First).m_bubbleActor;
            HexPoint free = GameUtil.OffsetPointToHexPoint(5, -6);
            HexPoint taken = GameUtil.OffsetPointToHexPoint(5, -1);

            // A point offset by (0.2,-0.15) from a free cell's centre still lies in that cell, so
            // the snap must pick it.
            ammo.transform.position = level.CubicToWorldPosition(free) + new Vector2(0.2f, -0.15f);
            Assert.Equal(free, level.GetPerfectPositionForNewBubble(ammo, null));
            // Over the centre of a taken cell the snap must give HexPoint.INVALID.
            ammo.transform.position = level.CubicToWorldPosition(taken);
            Assert.Equal(HexPoint.INVALID, level.GetPerfectPositionForNewBubble(ammo, null));
        }

        /// <summary>
        /// The three actor types keep their idle clip name in private fields with different names,
        /// so each row names the field that Wire sets.
        /// </summary>
        [Theory]
        [InlineData(typeof(PipiActorEntity), "idleAnimationName")]
        [InlineData(typeof(PipiActorEntity2), "idleAnimationName")]
        [InlineData(typeof(PipiHelperEntity), "_idleAnimationName")]
        public void TheMascotAndTheHelperLoopIdleAgainOnceAOneShotClipHasPlayed(System.Type actor, string idleField)
        {
            // The level is opened only to get the StandIn clock running; the actor is built by
            // hand beside it.
            TestData.OpenLevel(1);
            GameObject go = new GameObject("Actor");
            SkeletonAnimation spine = go.AddComponent<SkeletonAnimation>();
            Wire.Set(go.AddComponent(actor), "skeletonAnimation", spine, idleField, "idle");
            StandIn.RunFrames(2);

            // The clip happy plays once on track 0, with loop set to false. 1.5 seconds is
            // expected to outlast it, so idle must be current again.
            spine.state.SetAnimation(0, "happy", false);
            StandIn.RunSeconds(1.5f);

            Assert.Equal("idle", spine.state.GetCurrent(0).Animation.Name);
        }

        [Fact]
        public void ACatchWhileTheScoreIndicatorSlidesAwayKeepsItUpForItsSecond()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            // The second catch comes 1.2 seconds after the first, while the indicator slides away.
            // It must still be active 1.5 seconds after that.
            scene.bubbleCollector.ShowScoreIndicator(1);
            GameObject indicator = GameObject.Find("ScoreIndicator");
            StandIn.RunSeconds(1.2f);

            scene.bubbleCollector.ShowScoreIndicator(1);
            StandIn.RunSeconds(1.5f);

            Assert.True(indicator.activeSelf);
        }

        [Fact]
        public void ABubbleScoreDespawnedBeforeItsFadeIsNotFadedOnceReused()
        {
            StandIn.Reset();
            GameObject go = new GameObject("BubbleScore");
            TextMeshPro text = Wire.Add<TextMeshPro>(Wire.Go("Text", go));
            // The text is wired to rise 1 unit over 0.5 seconds after a 0.5 second delay.
            BubbleScoreEntity score = Wire.Add<BubbleScoreEntity>(go, "textMesh", text, "yDelta", 1f, "duration", 0.5f, "delay", 0.5f);
            // OnAnimOver starts the delayed fade. Despawning 0.2 seconds in, before the delay
            // ends, must cancel it, so the reused object stays fully opaque at its start position.
            score.OnAnimOver();
            StandIn.RunSeconds(0.2f);

            score.OnDespawn();
            score.OnSpawn();
            StandIn.RunSeconds(1.5f);

            Assert.Equal(1f, text.color.a);
            Assert.Equal(Vector3.zero, text.transform.localPosition);
        }

        /// <summary>
        /// The rows cover both row parities, the first and eleventh columns (0 and 10), and one
        /// positive row.
        /// </summary>
        [Theory]
        [InlineData(0, 0)]
        [InlineData(10, 0)]
        [InlineData(0, -1)]
        [InlineData(9, -1)]
        [InlineData(4, -2)]
        [InlineData(7, -7)]
        [InlineData(3, 5)]
        public void OffsetAndHexPointsConvertBothWays(int x, int y)
        {
            HexPoint hex = GameUtil.OffsetPointToHexPoint(x, y);

            // The hex Y equals the offset row, so only the column is converted.
            Assert.Equal(y, hex.Y);
            Assert.Equal(new Vector2Int(x, y), GameUtil.HexPointToOffsetPoint(hex));
        }

        [Theory]
        [InlineData(4, 0)]
        [InlineData(4, -1)]
        [InlineData(0, -3)]
        public void TheSixNeighboursAreTheSixNearestCellsOneCellApart(int x, int y)
        {
            var map = new HexMap();
            // Cells are 1 wide and 1.15 high, and the asserts below expect neighbouring centres
            // exactly one unit apart.
            map.updateDimension(new Vector2(1f, 1.15f));
            HexPoint cell = GameUtil.OffsetPointToHexPoint(x, y);
            Vector2 centre = map[cell];

            foreach (HexPoint direction in HexPoint.MainDirections)
            {
                HexPoint neighbour = cell + direction;
                Assert.Equal(1, neighbour.DistanceFrom(cell));
                Assert.InRange((map[neighbour] - centre).magnitude, 0.99f, 1.01f);
                // A point 60% of the way to a neighbour is past the midpoint, so the map must
                // resolve it to that neighbour.
                Assert.Equal(neighbour, map[Vector2.Lerp(centre, map[neighbour], 0.6f)]);
            }
            // An offset of (0.3,0.3) from the centre must stay inside the cell.
            Assert.Equal(cell, map[centre + new Vector2(0.3f, 0.3f)]);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(-1, false)]
        [InlineData(-2, true)]
        [InlineData(-5, false)]
        public void LongRowsHoldAnEleventhColumnInsideTheFrame(int y, bool longRow)
        {
            var map = new HexMap();
            map.updateDimension(new Vector2(1f, 1.15f));
            // Shifting by -5 puts column 0 of a long row at x = -5 and column 10 at 5, so its
            // right edge is 5.5. A short row starts at -4.5, so its column 10 edge is 6.0, past
            // the frame.
            map.TranslateX(-5f);
            float rightEdge = map[GameUtil.OffsetPointToHexPoint(10, y)].x + 0.5f;

            Assert.Equal(longRow, GameUtil.IsLongRow(y));
            Assert.Equal(longRow, rightEdge <= 5.5f + 1e-4f);
            Assert.Equal(-5f + (longRow ? 0f : 0.5f), map[GameUtil.OffsetPointToHexPoint(0, y)].x, 4);
        }

        [Fact]
        public void UnlockingTheThirdSlotOpensIt()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            // Level 1 starts with the third slot locked.
            Assert.True(scene.bubbleShooter.m_thirdSlotIsLocked);

            scene.bubbleShooter.UnLockThirdSlot();

            Assert.False(scene.bubbleShooter.m_thirdSlotIsLocked);
        }

        [Fact]
        public void TheLastBubbleOfAKindTakenOffTheCountWithoutItsEventStaysSilent()
        {
            GamePlayScene scene = TestData.OpenLevel(1);
            // A single Award3Bubble is spawned in a free cell so that it is the only one of its
            // type counted.
            BubbleLogicEntity star = scene.gameLevel.SpawnVisibleBubbleAtGrid(GameUtil.OffsetPointToHexPoint(5, -6),
                BubbleType.Type.Award3Bubble, BubbleColor.Color.None);
            int runOuts = 0;
            scene.OnEvent<OnBubbleTypeRunOutEvent>().Subscribe(e => runOuts++);

            // Passing false asks for removal without the run-out event: the count must reach zero
            // while no OnBubbleTypeRunOutEvent is published.
            scene.bubbleTracker.RemoveBubbleFromStockmap(star.m_bubbleDef, false);

            Assert.Equal(0, scene.bubbleTracker.GetCount(BubbleType.Type.Award3Bubble));
            Assert.Equal(0, runOuts);
        }

        [Fact]
        public void TheWheelReportsTheAngleItWasTurnedBy()
        {
            GamePlayScene scene = TestData.OpenLevel(5);
            float before = scene.gameLevel.GetLevelRotation();

            scene.gameLevel.SetLevelRotation(30f);

            // DeltaAngle compares the two readings modulo 360, so a starting rotation near the
            // wrap-around still gives 30.
            Assert.Equal(30f, Mathf.DeltaAngle(before, scene.gameLevel.GetLevelRotation()), 3);
        }

        /// <summary>
        /// Records the StandIn time of each timer-up. Only on the first one does it add the same
        /// timer again with the same argument, so a second firing shows when a timer re-armed from
        /// its own callback fires.
        /// </summary>
        private class ReArmingBubble : BubbleLogicEntity
        {
            public BubbleTimerManager timers;
            public TimerInfo timer;
            public List<float> ups = new List<float>();

            public override void OnTimerUp(int arg)
            {
                ups.Add(StandIn.Now);
                if (ups.Count == 1)
                {
                    timers.AddTimer(timer, 0.5f, arg);
                }
            }
        }

        /// <summary>
        /// A timer set again from its own timer-up call runs once more, after its full delay.
        /// </summary>
        [Fact]
        public void ATimerSetAgainWhenItRunsOutRunsItsFullDelayAgain()
        {
            StandIn.Reset();
            var bubble = new GameObject("Bubble").AddComponent<ReArmingBubble>();
            bubble.timers = new GameObject("Timers").AddComponent<BubbleTimerManager>();
            bubble.timer = new TimerInfo { logic = bubble };
            // The TimerInfo gets a node that wraps itself before it is handed to AddTimer.
            bubble.timer.node = new LinkedListNode<TimerInfo>(bubble.timer);

            bubble.timers.AddTimer(bubble.timer, 0.5f, 0);
            // Two seconds allows the first firing near 0.5 seconds and the re-armed one near 1.0.
            // There is no third firing, because only the first callback re-arms.
            StandIn.RunSeconds(2);

            Assert.Equal(2, bubble.ups.Count);
            // The gap must be the full 0.5 second delay, within about a frame.
            Assert.InRange(bubble.ups[1] - bubble.ups[0], 0.49f, 0.52f);
        }

        /// <summary>
        /// A scene whose setup yields two frames before it reports completion, so the loader can be
        /// seen waiting; Start does nothing.
        /// </summary>
        private class SlowSetupScene : BaseScene
        {
            public override SceneInfo.Type SceneType
            {
                get { return SceneInfo.Type.GamePlay; }
            }

            protected override IEnumerator Start()
            {
                yield break;
            }

            public override IEnumerator SetupSceneAsync()
            {
                yield return null;
                yield return null;
                OnFinishSetupScene();
            }
        }

        [Fact]
        public void ThePlaySceneLoadFinishesOnlyAfterTheSceneSetup()
        {
            StandIn.Reset();
            var holder = new GameObject("Scene");
            var scene = holder.AddComponent<SlowSetupScene>();
            var loader = holder.AddComponent<GamePlaySceneLoader>();
            // Pre-setup is reported finished by hand, so the two-frame setup is the only wait
            // left.
            scene.OnFinishPreSetupScene(null);

            loader.StartCoroutine(loader.OnLoadScene(scene));
            // After one frame the setup is still yielding, so the load must not be complete yet.
            // Three more frames cover it.
            StandIn.RunFrames(1);
            Assert.False(loader.OnLoadSceneIsComplete);
            StandIn.RunFrames(3);

            Assert.True(loader.OnLoadSceneIsComplete);
        }
    }
}
