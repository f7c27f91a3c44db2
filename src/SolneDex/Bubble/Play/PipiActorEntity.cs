/*
 * Plays the mascot's reaction clips in response to match, can-play and game-result events, with a
 * win or lose sound effect for those results. When play becomes possible, it also has the helper
 * manager play its happy clip. Every handler replaces whatever clip is on track 0, so the latest
 * event wins and any unfinished clip is cut off. No handler checks the game state.
 */
using UnityEngine;
using Spine.Unity;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Spine-driven mascot: each event sets a one-shot clip on track 0, and Update falls back to
    /// the looping idle once that clip has played to its end.
    /// </summary>
    public class PipiActorEntity : ActorEntity
    {
        /// <summary>
        /// Clip names are picked in the inspector from the skeleton data held by skeletonAnimation.
        /// </summary>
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

            // Idle starts looping at once. Update's idle check never fires for a looping entry, so
            // idle keeps running until an event replaces it.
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
                // Surrender plays neither a clip nor a sound.
                case GameState.Surrender:
                    {
                    }
                    break;
                // A revive plays the excite clip together with the lose sound effect.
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
            // _helper is an inspector reference called without a null check, so it has to be
            // assigned on the prefab.
            _helper.PlayHappyaAnim();
        }

        void OnPlayerBubbleMatchResult(OnPlayerBubbleMatchResultEvent e)
        {
            switch (e.state)
            {
                case OnPlayerBubbleMatchResultEvent.State.Clear:
                    {
                        // A combo count above one picks excite over happy: a ComboCount of 3 plays
                        // excite, and 1 plays happy.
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
            // A completed non-looping clip stays on track 0, so idle resumes once it reaches its end.
            Spine.TrackEntry current = skeletonAnimation.state.GetCurrent(0);
            // Example: a 1.5 s one-shot reports a Time of 1.5 or more on the frame it ends, so
            // idle restarts on that frame. A null entry covers an empty track. After the win or
            // lose clip ends, idle also returns, because nothing here holds the final pose.
            bool isIdle = current == null || (!current.Loop && current.Time >= current.Animation.Duration);

            if (isIdle)
            {
                skeletonAnimation.state.SetAnimation(0, idleAnimationName, true);

            }
        }
    }
}
