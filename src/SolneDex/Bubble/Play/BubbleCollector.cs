/*
 * Collectors catch entities through 2D triggers. Each BubbleCollector spawns a collection
 * particle, passes the entity to its manager, and plays a plop sound at most once per frame.
 * Physical collisions play a bounce sound under the same once-per-frame limit. The manager is a
 * BaseGameService. Once setup finishes, it gathers its child collectors and credits each
 * collection's score to the scene's score manager, doubled in super mode. It then shows or stacks
 * a score popup and removes the entity. It also drives one shared score indicator whose visible
 * time adds up across collections, capped by scoreIndicatorMaxTimeout, and slides it away when a
 * coroutine timer runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BubbleCollector : MonoBehaviour
    {
        [SerializeField]
        private BubbleCollectorManagerBase _collectorManager;
        [SerializeField]
        private GameObject _scoreSpawnPoint;
        [SerializeField]
        private int _baseScore;
        [SerializeField]
        private SfxSoundType _bounceSoundType;
        [SerializeField]
        private SfxSoundType _plopSoundType;
        /// <summary>
        /// Multiplies _baseScore in baseScore, and also selects the particle size on each
        /// collection.
        /// </summary>
        [SerializeField]
        private int _multiply;

        /// <summary>
        /// Frame numbers of the last plop and bounce sounds. Each is compared with Time.frameCount,
        /// so several entities arriving in the same frame produce only one sound of each kind.
        /// </summary>
        private int _lastPlayPlopFrameCount = 0;
        private int _lastPlayBounceFrameCount = 0;

        [SerializeField]
        TextMeshPro _indicatorScore;

        public BubbleCollectorManagerBase collectorManager
        {
            get
            {
                return _collectorManager;
            }
        }

        public GameObject scoreSpawnPoint
        {
            get
            {
                return _scoreSpawnPoint;
            }
        }

        /// <summary>
        /// For example, _baseScore 10 and _multiply 5 give 50, and the manager doubles that to 100
        /// while super mode is on.
        /// </summary>
        public int baseScore
        {
            get
            {
                return _baseScore * _multiply;
            }
        }

        /// <summary>
        /// The popup currently showing this collector's score. The manager sets it on spawn and
        /// clears it when the popup's despawn event fires.
        /// </summary>
        public BucketScoreEntity scoreEntity { get; set; }

        void Start()
        {
            _lastPlayPlopFrameCount = 0;
            _lastPlayBounceFrameCount = 0;
        }

        /// <summary>
        /// Only colliders that carry an EntityColliderProxy with a non-null Entity are collected.
        /// Anything else logs an error and gets no particle, score or sound.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            var proxy = other.GetComponent<EntityColliderProxy>();
            if (proxy == null)
            {
                Debug.LogError("bucket hit unknow object " + other);
                return;
            }
            var entity = proxy.Entity;

            if (entity == null)
            {
                Debug.LogError("collider proxy has no entity" + proxy);
                return;
            }

            //handle particle
            var particle = SingletonMonoBehavior<BubbleEntityFactory>.Instance.SpawnEntity<ParticleEntity>(EntityType.Type.Particle_Bucket_Collection);
            // Parenting with worldPositionStays false makes the next line's offset relative to the
            // score spawn point, placing the particle 0.3 units above it.
            particle.transform.SetParent(_scoreSpawnPoint.transform, false);
            particle.transform.localPosition = new Vector3(0, 0.3f, 0);
            particle.Despawn(1, 0);
            var psystem = particle.m_mainParticleSystem;
            // Multipliers 1 and 5 both give start size 1.8; any other value gives 1.5.
            if (_multiply == 1)
            {
                psystem.startSize = 1.8f;
            }
            else if (_multiply == 5)
            {
                psystem.startSize = 1.8f;
            }
            else
            {
                psystem.startSize = 1.5f;
            }

            // Scoring and entity removal happen in the manager's virtual OnCollect, before the
            // plop sound is considered.
            collectorManager.OnCollect(this, entity);

            if (_lastPlayPlopFrameCount != Time.frameCount)
            {
                _lastPlayPlopFrameCount = Time.frameCount;
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(_plopSoundType, gameObject);
            }
        }

        /// <summary>
        /// Runs for any solid collision and does no proxy check, unlike the trigger path.
        /// </summary>
        void OnCollisionEnter2D(Collision2D coll)
        {
            if (_lastPlayBounceFrameCount != Time.frameCount)
            {
                _lastPlayBounceFrameCount = Time.frameCount;
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(_bounceSoundType, gameObject);
            }
        }

        public TextMeshPro IndicatorScore
        {
            get
            {
                return _indicatorScore;
            }
        }
    }

    /// <summary>
    /// Layout and bounds queries are left to subclasses. This base holds the collector list, the
    /// popup logic and the shared score indicator.
    /// </summary>
    public abstract class BubbleCollectorManagerBase : BaseGameService
    {
        public abstract Bounds getBounds();
        public abstract Bounds getBoundsWorld();
        public abstract void DoLayout();
        public abstract Bounds getBucketBounds(int i);
        public abstract Bounds getBucketBounds(GameObject bucket);
        protected GamePlayScene playScene;

        /// <summary>
        /// Filled once by LoadCollectors from child components.
        /// </summary>
        protected List<BubbleCollector> collectors = new List<BubbleCollector>();

        [SerializeField]
        private GameObject ScoreIndicator;

        /// <summary>
        /// Upper bound, in seconds, on the accumulated Delay when ShowScoreIndicator is called with
        /// clamp true.
        /// </summary>
        public int scoreIndicatorMaxTimeout;

        /// <summary>
        /// Seconds the indicator has left to stay shown. Timer counts it down, and
        /// ShowScoreIndicator can raise it while Timer runs.
        /// </summary>
        private float Delay;

        /// <summary>
        /// Non-null exactly while a Timer coroutine is running, so only one timer exists at a time.
        /// </summary>
        private Coroutine _timer;

        /// <summary>
        /// playScene is set before subscribing because UpdateIndicatorScore reaches
        /// playScene.comboTracker through GetCollectorScore.
        /// </summary>
        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
            Delay = 0;
            LoadCollectors();
            var subscriber = OnEvent<OnSuperModeEvent>();
            subscriber.Subscribe(UpdateIndicatorScore);
        }

        private void LoadCollectors()
        {
            // A repeated call keeps the existing list, so collectors are never added twice.
            if (collectors.Count > 0)
            {
                return;
            }
            var foundCollectors = GetComponentsInChildren<BubbleCollector>();
            foreach (var collector in foundCollectors)
            {
                collectors.Add(collector);
            }
        }

        void UpdateIndicatorScore(OnSuperModeEvent e)
        {
            // Events with IsSuper true and count above 1 leave the labels alone. Every other
            // event, including any with IsSuper false, rewrites every collector's label.
            if (e.IsSuper && e.count > 1)
            {
                return;
            }
            foreach (var collector in collectors)
            {
                collector.IndicatorScore.text = GetCollectorScore(collector).ToString();
            }
        }

        private int GetCollectorScore(BubbleCollector collector)
        {
            // While super mode is on, the score is doubled, e.g. 50 becomes 100.
            if (playScene.comboTracker.m_isSuperMode)
            {
                return collector.baseScore * 2;
            }
            return collector.baseScore;
        }

        protected virtual void ShowScore(BubbleCollector collector, EntityBase entity)
        {
            int scoreToShow = GetCollectorScore(collector);

            // A popup that exists and isn't fading out absorbs the new score. Two quick
            // collections of 50 on one collector therefore show 100, while the score manager still
            // receives each 50 separately.
            if (collector.scoreEntity != null && !collector.scoreEntity.IsInFadeOut())
            {
                collector.scoreEntity.Score += scoreToShow;
                collector.scoreEntity.PlayAnim();
                playScene.scoreManager.AddScore(scoreToShow);
                return;
            }

            var scorePopup = playScene.prefabFactory.SpawnEntity<BucketScoreEntity>(EntityType.Type.BucketScore);
            collector.scoreEntity = scorePopup;
            // Clearing the reference on despawn makes the next collection on this collector spawn
            // a fresh popup.
            scorePopup.OnScoreDespawnEvent += () =>
            {
                collector.scoreEntity = null;
            };
            var popPoint = collector.scoreSpawnPoint.transform.position;
            scorePopup.transform.SetParent(collector.scoreSpawnPoint.transform, false);
            scorePopup.Score = scoreToShow;
            playScene.scoreManager.AddScore(scoreToShow);
            // The world position is set after parenting, at the spawn point but one unit lower on
            // z.
            scorePopup.transform.position = new Vector3(popPoint.x, popPoint.y, popPoint.z - 1);
            scorePopup.PlayAnim();
        }

        /// <summary>
        /// Bubble renders are destroyed through their logic definition; other entities are
        /// despawned directly. Each collection then adds one second to the indicator's time.
        /// </summary>
        public virtual void OnCollect(BubbleCollector collector, EntityBase entity)
        {
            ShowScore(collector, entity);
            if (entity.entityType == EntityType.Type.BubbleRender)
            {
                BubbleRender br = entity as BubbleRender;
                br.m_logicDef.DestroyBubble(0, 0.1f);
            }
            else
            {
                entity.Despawn(0, 1);
            }
            ShowScoreIndicator(1);
        }

        /// <summary>
        /// Delay may be raised while this loop runs, which lengthens it. _timer is cleared before
        /// OnTimeOut so a later ShowScoreIndicator starts a new timer.
        /// </summary>
        private IEnumerator Timer()
        {
            while (Delay > 0)
            {
                Delay -= Time.deltaTime;
                yield return null;
            }
            Delay = 0;
            _timer = null;
            OnTimeOut();
        }

        private void OnTimeOut()
        {
            HideScoreIndicator();
        }

        /// <summary>
        /// time is added to Delay and, with clamp, limited to 0..scoreIndicatorMaxTimeout. For
        /// example, with a cap of 3 and Delay at 2.5, adding 1 leaves 3. With clamp false, Delay
        /// can exceed the cap.
        /// </summary>
        public void ShowScoreIndicator(float time, bool clamp = true)
        {
            Delay += time;
            if (clamp)
            {
                Delay = Mathf.Clamp(Delay, 0, scoreIndicatorMaxTimeout);
            }
            // While the timer runs, only the delay is extended and no second timer is started.
            if (_timer != null)
            {
                return;
            }
            ScoreIndicator.SetActive(true);
            //Animation
            ScoreIndicator.transform.DOKill();
            // SetSpeedBased makes 6 a speed in units per second, not a duration.
            ScoreIndicator.transform.DOLocalMove(new Vector3(0, 0, -3.5f), 6).SetSpeedBased();
            _timer = StartCoroutine(Timer());
        }

        /// <summary>
        /// An inactive indicator is left as is. Otherwise it slides to local (0, -1, 0) at 3 units
        /// per second and is deactivated on arrival.
        /// </summary>
        public void HideScoreIndicator()
        {
            if (!ScoreIndicator.activeSelf)
            {
                return;
            }
            ScoreIndicator.transform.DOKill();
            ScoreIndicator.transform.DOLocalMove(new Vector3(0, -1f, 0), 3).SetSpeedBased().OnComplete(() =>
            {
                ScoreIndicator.SetActive(false);
            });
        }
    }
}
