/*
 * Drives the mascot's Mecanim animator from game events and updates its ammo slot every frame.
 * Result and match events only record a pending mood. Update applies that mood once the animator
 * has settled in its Idle or Ready state for at least 0.2 seconds, with no transition running and
 * the slot not dropping, and then clears the mood. Awake caches the parameter and state hashes
 * that every later animator call sets or compares.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class PipiActorAnimatorEntity : EntityBase
    {
        enum PipiMood
        {
            None,
            Happy,
            Sad,
            Excite,
            Win,
            Lose,
            Revive
        }
        /// <summary>
        /// The pending mood, consumed by OnIdleUpdate; None means there is nothing to play.
        /// </summary>
        PipiMood _curMood;
        /// <summary>
        /// Seconds the character has been idle without a break; any busy frame resets it to 0.
        /// </summary>
        float _idleTime = 0;
        [SerializeField]
        PipiBubbleSlot _bubbleSlot = null;
        public Animator m_animator;
        public bool m_isPlaying = false;
        public override EntityType.Type entityType => EntityType.Type.PipiActor;
        public PipiBubbleSlot m_pipiBubbleSlot => _bubbleSlot;
        public int m_idIsPlaying { get; protected set; }

        public int m_idHasBubble { get; protected set; }
        public int m_idHappy { get; protected set; }
        public int m_idSad { get; protected set; }
        public int m_idExcite { get; protected set; }
        public int m_idFillBubble { get; protected set; }
        public int m_idWin { get; protected set; }
        public int m_idLose { get; protected set; }
        public int m_idStateIdle { get; protected set; }
        public int m_idStateReady { get; protected set; }
        public int m_idCalmMood { get; protected set; }

        protected override void Awake()
        {
            m_idIsPlaying = Animator.StringToHash("IsPlaying");
            m_idHasBubble = Animator.StringToHash("HasBubble");
            m_idHappy = Animator.StringToHash("Happy");
            m_idSad = Animator.StringToHash("Sad");
            m_idExcite = Animator.StringToHash("Excite");
            m_idFillBubble = Animator.StringToHash("FillBubble");
            m_idWin = Animator.StringToHash("Win");
            m_idLose = Animator.StringToHash("Lose");

            // These are full-path hashes, compared against AnimatorStateInfo.fullPathHash, so they
            // match only the states named Idle and Ready on the layer called Base.
            m_idStateIdle = Animator.StringToHash("Base.Idle");
            m_idStateReady = Animator.StringToHash("Base.Ready");
            m_idCalmMood = Animator.StringToHash("CalmMood");

        }

        GamePlayScene _playScene;
        void Start()
        {
            m_isPlaying = true;
            _playScene = GamePlayScene.Instance;
            // The shooter receives the slot here, and the slot's SlotUpdate is called from this
            // component's Update every frame.
            _playScene.bubbleShooter.AddBubbleSlot(_bubbleSlot);

            _playScene.OnEvent<OnPlayResultChangedEvent>().Subscribe(OnPlayResultChanged);
            _playScene.OnEvent<OnPlayerBubbleMatchResultEvent>().Subscribe(OnPlayerBubbleMatchResult);
            _curMood = PipiMood.None;
        }

        void OnPlayResultChanged(OnPlayResultChangedEvent e)
        {
            switch (e.result)
            {
                // Any other result matters only when it is a revive. The Calm trigger is set at
                // once, and the Revive mood waits for the next idle window.
                default:
                    if (e.isRevive)
                    {
                        _curMood = PipiMood.Revive;

                        Calm();
                    }
                    break;
                case GameState.Win:
                    {
                        _curMood = PipiMood.Win;
                    }
                    break;
                case GameState.Lose:
                    {
                        _curMood = PipiMood.Lose;
                    }
                    break;
                // Surrender leaves any pending mood unchanged.
                case GameState.Surrender:
                    {
                    }
                    break;
            }
        }

        void OnPlayerBubbleMatchResult(OnPlayerBubbleMatchResultEvent e)
        {
            // Match results outside the Playing state are ignored, so a match result that arrives
            // after play has ended cannot replace a pending Win or Lose mood.
            if (_playScene.gameMode.m_curGameState != GameState.Playing)
            {
                return;
            }
            switch (e.state)
            {
                case OnPlayerBubbleMatchResultEvent.State.Clear:
                    {
                     

                        // A ComboCount of 2 or more gives Excite; 0 or 1 gives Happy.
                        if (_playScene.comboTracker.ComboCount > 1)
                        {
                            _curMood = PipiMood.Excite;
                        }
                        else
                        {
                            _curMood = PipiMood.Happy;
                        }
                    }
                    break;
                case OnPlayerBubbleMatchResultEvent.State.Miss:
                    {
                        _curMood = PipiMood.Sad;
                    }
                    break;
                case OnPlayerBubbleMatchResultEvent.State.TriggerEffect:
                    {
                        _curMood = PipiMood.Excite;

                    }
                    break;
            }
        }

        void Update()
        {
            // The slot's m_isDroping flag also counts as busy, so moods wait while it is set.
            bool isIdle = !IsAnimtionBusy && !_bubbleSlot.m_isDroping;
            if (isIdle)
            {
                // OnIdleUpdate runs before the timer grows, so on the first idle frame it sees 0
                // and returns. It acts once 0.2 s has built up, which is about a dozen frames at
                // 60 fps.
                OnIdleUpdate();
                _idleTime += Time.deltaTime;
            }
            else
            {
                _idleTime = 0;
            }
            _bubbleSlot.SlotUpdate();
        }

        void OnIdleUpdate()
        {
            if (_idleTime < 0.2f)
            {
                return;
            }
            // HasBubble tracks whether the slot holds a bubble. It is refreshed on every settled
            // idle frame, even when no mood is pending.
            m_animator.SetBool(m_idHasBubble, _bubbleSlot.m_bubble != null);

            if (_curMood == PipiMood.None)
            {
                return;
            }

            switch (_curMood)
            {

                // Happy, Excite and Sad set no trigger here; falling through to the end of the
                // switch simply clears them.
                case PipiMood.Happy:
                case PipiMood.Excite:
                case PipiMood.Sad:
                    break;
                case PipiMood.Win:
                    m_animator.SetTrigger(m_idWin);

                    SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Win);
                    break;
                case PipiMood.Lose:
                    // Resetting CalmMood first keeps a pending calm trigger from firing alongside
                    // the Lose trigger.
                    m_animator.ResetTrigger(m_idCalmMood);
                    m_animator.SetTrigger(m_idLose);

                    SingletonMonoBehavior<Audio.AudioManager>.Instance.PlaySound(Audio.SfxSoundType.Sfx_Game_Lose);
                    break;
                // Revive plays through the Excite trigger; Calm was already set when the event
                // arrived.
                case PipiMood.Revive:
                    m_animator.SetTrigger(m_idExcite);
                    break;
            }
            _curMood = PipiMood.None;
        }

        public bool IsAnimtionBusy
        {
            get
            {
                // On layer 0, busy means in a transition or in any state other than Idle and
                // Ready.
                if(m_animator.IsInTransition(0))
                {
                    return true;
                }
                AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.fullPathHash == m_idStateIdle
                    || stateInfo.fullPathHash == m_idStateReady)
                {
                    return false;
                }

                return true;
            }
        }

        public void Calm()
        {
            m_animator.SetTrigger(m_idCalmMood);
        }

        /// <summary>
        /// Unlike IsAnimtionBusy, this accepts only Ready. It returns false during any transition,
        /// even one heading into Ready.
        /// </summary>
        public bool IsInReadyState()
        {
            if (m_animator.IsInTransition(0))
            {
                return false;
            }

            AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.fullPathHash == m_idStateReady)
            {
                return true;
            }
            return false;
        }
    }
}
