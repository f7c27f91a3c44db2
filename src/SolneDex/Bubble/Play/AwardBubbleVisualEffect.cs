/*
 * Spawns m_awardCount award entities scattered in a circle around m_spawnPosition and flies each
 * one along a three-point Catmull-Rom path to m_destinationPosition, with an optional background
 * dim. On arrival, each entity goes through OnAwardReachPos. That method either raises
 * m_onAwardReachEvent or, when nothing is subscribed, tells the bubble shooter to drop an award
 * bubble, and then removes and despawns the entity. Do polls the in-flight list every frame and
 * completes once it is empty. _playScene is set in OnSpawn, so the effect must be spawned before
 * TriggerEffect is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dest.Math;

namespace SolneDex.Bubble.Play
{
    public class AwardBubbleVisualEffect : BubbleVisualEffect
    {

        public Vector2 m_destinationPosition;

        public Vector2 m_spawnPosition;
        public float m_spawnRadius;

        public int m_awardCount;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private float _speedVariant;

        /// <summary>
        /// Holds the entities still in flight. Entities are removed only in OnAwardReachPos, and Do
        /// does not finish until this list is empty.
        /// </summary>
        private List<AwardEffectEntity> _awardEntityList = new List<AwardEffectEntity>();

        public bool m_enableDim;

        protected GamePlayScene _playScene;

        /// <summary>
        /// When any handler is attached, it replaces the default shooter drop for each arriving
        /// entity.
        /// </summary>
        public event System.Action<AwardEffectEntity> m_onAwardReachEvent;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Award; }
        }


        public override void TriggerEffect(){
	        StartCoroutine(Do());
        }

        public override void Reset()
        {
            base.Reset();
            // Clears handlers so a pooled instance does not call a previous user's handlers. The
            // dim is switched back on because subclasses may turn it off for one run.
            m_onAwardReachEvent = null;
            m_enableDim = true;
        }



        public override void OnSpawn()
        {
            base.OnSpawn();
            _playScene = GamePlayScene.Instance;
        }


        protected virtual void OnAwardReachPos( AwardEffectEntity entity)
        {
            // Exactly one of the two reactions happens per arriving entity.
            if( m_onAwardReachEvent == null )
            {
                _playScene.bubbleShooter.OnDropAwardBubble();
            }
            else
            {
                m_onAwardReachEvent(entity);
            }

            _awardEntityList.Remove(entity);
            entity.Despawn();

        }

        private void PlayPathAnim(AwardEffectEntity entity, Vector3[] paths)
        {
            // Because of SetSpeedBased, the second argument is a speed rather than a duration, so
            // entities farther from the destination take longer. Each entity's speed gets its own
            // random offset drawn by Rand from -_speedVariant to +_speedVariant.
            entity.transform.DOPath(paths, _speed + Rand.Instance.NextFloat(-_speedVariant, _speedVariant), PathType.CatmullRom, PathMode.Full3D)
               .SetSpeedBased()
               .OnComplete(()=>
               {
                   OnAwardReachPos(entity);
               })
               .SetEase(Ease.InSine)
               ;
        }


	    protected virtual IEnumerator Do(){

            GamePlayScene playScene = GamePlayScene.Instance;

            //bg dim
            if (m_enableDim)
            {
                var dimLayer = playScene.prefabFactory.SpawnEntity<AlphaPlane>(EntityType.Type.AlphaPlane);
                dimLayer.transform.SetParent(playScene.objectRoot.transform);
                dimLayer.PlayAnim(1);
            }

            float z = -3.1f;

            float awardRadius = 0.3f;
            // Entities get splineLenght values of 0, -0.6, -1.2 and so on, each one twice
            // awardRadius lower than the last; for example, the third entity gets -1.2.
            float curLenght = 0f;

            //spawn coins
            for (int i = 0; i < m_awardCount; ++i)
            {
                AwardEffectEntity entity = _playScene.prefabFactory.SpawnEntity<AwardEffectEntity>(EntityType.Type.AwardEffect);
                
                entity.transform.SetParent(playScene.objectRoot.transform, false);

                entity.splineLenght = curLenght;
                curLenght -=  awardRadius * 2;
                entity.gameObject.SetActive(true);

                // Each entity starts at a random point from Rand within m_spawnRadius of
                // m_spawnPosition, at the shared depth z.
                Vector2 pos = Rand.Instance.InCircle(m_spawnRadius) + m_spawnPosition;
                entity.transform.position = new Vector3(pos.x, pos.y, z);
                _awardEntityList.Add(entity);
            }
            
            // The middle control point's y lies one third of the way from the destination up to
            // the spawn point. For example, with a spawn y of 6 and a destination y of -3, it is
            // -3 + 9/3 = 0.
            float tmpY = m_destinationPosition.y + ( m_spawnPosition.y - m_destinationPosition.y ) /3f;
            //prepare path
            Vector3 pos2;
            // When the spawn point is less than 1.5 to the right of the destination, including
            // anywhere to its left, the middle point's x is pushed to ±1.5 by the sign of the
            // spawn x. Mathf.Sign(0) is 1, so a spawn at x = 0 bends toward x = 1.5.
            if (m_spawnPosition.x - m_destinationPosition.x < 1.5f)
            {
                var tmpX = Mathf.Sign(m_spawnPosition.x) * 1.5f;
                pos2 = new Vector3(tmpX, tmpY, z);
            }
            else
            {
                pos2 = new Vector3(m_spawnPosition.x, tmpY, z);
            }

            for (int i = 0; i < _awardEntityList.Count; ++i )
            {
                var entity = _awardEntityList[i];
                // Every path starts at the entity's own scattered position but shares the same
                // middle point and end point.
                var pos1 = entity.transform.position;

                Vector3[] paths = new Vector3[]{
                        pos1,
                        pos2,
                        m_destinationPosition
                    };

                PlayPathAnim( entity, paths);
            }

            //wait for complete
            while( _awardEntityList.Count > 0 )
            {
                yield return null;
            }


            OnComplete();
            Despawn(0, 0.1f);
        }

      
    }

}    
