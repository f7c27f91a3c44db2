using UnityEngine;
using Spine.Unity;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Spine-driven mascot: each event sets a one-shot clip on track 0, and Update falls back to
    /// the looping idle when the track empties.
    /// </summary>
    public class PipiActorEntity : ActorEntity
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
        public override EntityType.Type entityType => EntityType.Type.PipiActor;

        GamePlayScene playScene;

        [SerializeField]
        PipiFriendManager _helper = null;

        void Start()
        {
            playScene = GamePlayScene.Instance;
            playScene.OnEvent<OnPlayerBubbleMatchResultEvent>().Subscribe(OnPlayerBubbleMatchResult);
            playScene.OnEvent<OnPlayerCanPlayEvent>().Subscribe(OnPlayerCanPlay);

            // Looping idle is set up front so the track is never empty on the first frame.
            skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);

            playScene.OnEvent<OnPlayResultChangedEvent>().Subscribe(OnPlayResultChanged);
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
                case GameState.Surrender:
                    {
                    }
                    break;
                // Revive arrives with a non-terminal result; it plays the lose sound with the
                // excite clip.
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
            // The helper reacts together with the mascot whenever the player may shoot again.
            _helper.PlayHappyaAnim();
        }

        /// <summary>
        /// Unlike the Animator version, this does not check the game state, so a late match result
        /// can replace the win or lose clip.
        /// </summary>
        void OnPlayerBubbleMatchResult(OnPlayerBubbleMatchResultEvent e)
        {
            switch (e.state)
            {
                case OnPlayerBubbleMatchResultEvent.State.Clear:
                    {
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
            // Track 0 empties once a non-looping clip completes, which is when idle resumes.
            bool isIdle = skeletonAnimation.state.GetCurrent(0) == null;

            if (isIdle)
            {
                skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);

            }
        }
    }
}
