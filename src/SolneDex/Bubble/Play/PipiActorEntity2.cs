/*
 * A Spine-driven mascot that also owns an ammo slot. Start registers the slot with the bubble
 * shooter and starts the looping idle. Match, can-play and result events put one-shot reaction
 * clips on track 0, with a win or lose sound for those results. Update returns to idle once a
 * one-shot has finished. Each new event replaces the clip in progress, and no handler looks at the
 * current game state.
 */
using UnityEngine;
using Spine.Unity;
using System;

namespace SolneDex.Bubble.Play
{
    public class PipiActorEntity2 : ActorEntity
    {
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string sadAnimationName;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string idleAnimationName;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string happyAnimationName;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string exciteAnimationName;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string loseAnimationName;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string winAnimationName;

        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string readyAnimationName;
        public override EntityType.Type entityType => EntityType.Type.PipiActor;

        GamePlayScene playScene;

        [SerializeField]
        PipiFriendManager _helper = null;

        /// <summary>
        /// The slot handed to the shooter in Start; this class does not update it.
        /// </summary>
        [SerializeField]
        BaseAmmoSlot _bubbleSlot = null;
        [SerializeField]
        Sprite _testSprite = null;

        /// <summary>
        /// Inspector field chosen from the skeleton's slot names.
        /// </summary>
        [SpineSlot()]
        [SerializeField]
        string _bubbleSlotName;
        void Start()
        {
            playScene = GamePlayScene.Instance;
            playScene.OnEvent<OnPlayerBubbleMatchResultEvent>().Subscribe(OnPlayerBubbleMatchResult);
            playScene.OnEvent<OnPlayerCanPlayEvent>().Subscribe(OnPlayerCanPlay);

            // A looping idle goes on track 0 first, so Update finds a looping entry and leaves it
            // alone until an event replaces it.
            skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);

            playScene.OnEvent<OnPlayResultChangedEvent>().Subscribe(OnPlayResultChanged);

            // The slot is registered once, in Start, so an instance that never starts adds no slot
            // to the shooter.
            playScene.bubbleShooter.AddBubbleSlot(_bubbleSlot);

        }

        void OnPlayResultChanged(OnPlayResultChangedEvent e)
        {
            switch (e.result)
            {
                case GameState.Win:
                    {
                        SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Win);

                        skeletonAnimation.state.SetAnimation(0, winAnimationName, false);
                    }
                    break;
                case GameState.Lose:
                    {
                        SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Lose);

                        skeletonAnimation.state.SetAnimation(0, loseAnimationName, false);
                    }
                    break;
                // Surrender plays nothing.
                case GameState.Surrender:
                    {
                    }
                    break;
                // A revive arrives as a result other than Win, Lose or Surrender, and it plays the
                // excite clip with the lose sound effect. Other results in this branch do nothing.
                default:
                    if (e.isRevive)
                    {
                        {
                            SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Lose);
                            skeletonAnimation.state.SetAnimation(0, exciteAnimationName, false);
                        }
                    }
                    break;
            }
        }

        void OnPlayerCanPlay(OnPlayerCanPlayEvent e)
        {
            skeletonAnimation.state.SetAnimation(0, exciteAnimationName, false);
            // The helper manager has to be assigned in the inspector, since it is called without a
            // null check.
            _helper.PlayHappyaAnim();
        }

        void OnPlayerBubbleMatchResult(OnPlayerBubbleMatchResultEvent e)
        {
            switch (e.state)
            {
                case OnPlayerBubbleMatchResultEvent.State.Clear:
                    {
                        // A ComboCount above one picks excite: 2 plays excite, and 1 plays happy.
                        if (playScene.comboTracker.ComboCount > 1)
                        {
                            skeletonAnimation.state.SetAnimation(0, exciteAnimationName, false);
                        }
                        else
                        {
                            skeletonAnimation.state.SetAnimation(0, happyAnimationName, false);
                        }
                    }
                    break;
                case OnPlayerBubbleMatchResultEvent.State.Miss:
                    {
                        skeletonAnimation.state.SetAnimation(0, sadAnimationName, false);
                    }
                    break;
                case OnPlayerBubbleMatchResultEvent.State.TriggerEffect:
                    {
                        skeletonAnimation.state.SetAnimation(0, exciteAnimationName, false);

                    }
                    break;
            }
        }
        void Update()
        {
            // When a one-shot clip on track 0 has reached its end, the looping idle is put back.
            Spine.TrackEntry current = skeletonAnimation.state.GetCurrent(0);
            // Example: a looping idle never counts as done, while a 0.8 s sad clip counts once its
            // Time reaches 0.8. An empty track gives null, which also restarts idle.
            bool isIdle = current == null || (!current.Loop && current.Time >= current.Animation.Duration);

            if (isIdle)
            {
                skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);

            }
        }
    }
}
