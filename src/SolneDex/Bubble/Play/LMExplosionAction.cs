/*
 * A level-modify action for a bomb. It casts ten rays outward from a source bubble, kills the
 * bubbles the rays reach, pushes nearby objects with a point force and requests grid updates.
 * Callers set m_bubbleLogic and m_layerMask before DoAction, and may set m_onStartRayEvent and
 * m_onEndRayEvent to run around the ray pass. Killed bubbles go into a pooled m_matchList, which
 * OnComplete returns to the pool.
 */
namespace SolneDex.Bubble.Play
{
	using System.Collections.Generic;
	using UnityEngine;

    public class LMExplosionAction : LevelModifyAction
	{
		// Required parameter
		//------------------------------------
		public BubbleLogicEntity m_bubbleLogic;
		public bool m_doFindHang;
		public int m_explosionRadius;

		public int m_layerMask;
		public List<BubbleLogicEntity> m_matchList;

		public System.Action m_onStartRayEvent;
		public System.Action m_onEndRayEvent;

		//------------------------------------
		// Override methods
		//------------------------------------
		public override string ActionName
		{
			get { return GetType().Name; }
		}


		public override void DoAction()
		{
			Vector2 position = m_bubbleLogic.transform.position;
			// Ray length is the radius in cells times cellHeight. Radius 2 with cellHeight 0.5
			// reaches 1 world unit.
			float rayRadius = m_explosionRadius*bubbleGame.gameLevel.cellHeight;
			
			int rayCount = 10;
			RaycastHit2D[] hits = new RaycastHit2D[m_explosionRadius];

			int affectedCount = 0;
			m_matchList = ListPool<BubbleLogicEntity>.Get();


			if (m_onStartRayEvent != null)
			{
				m_onStartRayEvent();
			}

			for (int i = 0; i < rayCount; i++) 
			{
				// Rays are spaced 36 degrees apart. Because Sin gives x and Cos gives y, ray 0
				// points along +y and ray 1 turns toward +x.
				float angle = (float)i / (float)rayCount * 360 * Mathf.Deg2Rad;
				Vector2 dir = new Vector2(Mathf.Sin (angle), Mathf.Cos (angle));

				Vector2 endPos = position + (rayRadius * dir);
				int rayHits = Physics2D.LinecastNonAlloc(position, endPos, hits, m_layerMask);
				if (rayHits == 0){
					continue;
				}

				for (int j = 0; j < rayHits; j++) 
				{
					var hitCollider = hits[j].collider;
					var proxy = hitCollider.GetComponent<EntityColliderProxy>();

					// A hit that is not a bubble render ends this ray, so any later hits along it
					// are ignored.
					if (proxy == null || proxy.entityType != EntityType.Type.BubbleRender){
						break;
					}
		
					var proxyBubble = proxy.Entity as BubbleRender;
					// Bubbles that are hidden, detached or already dead are passed over, and so is
					// the source bubble itself.
					if (!proxyBubble.m_logicDef.IsAttachedAndVisible){

						continue;
					}
					if (!proxyBubble.m_logicDef.m_isAlive){

						continue;
					}
					if (proxyBubble.m_logicDef == m_bubbleLogic){
						
						continue;
					}

					// Found, kill it
					proxyBubble.m_logicDef.m_killable.kill(m_explosionRadius == 1 ? BubbleHitType.KillByBombSkill_Small : BubbleHitType.KillByBombSkill_Big, 0.2f);
					// A bubble that survives the hit blocks the ray, so bubbles behind it stay
					// untouched. Radius 1 uses the small bomb hit type and any other radius uses
					// the big one.
					if (proxyBubble.m_logicDef.m_isAlive){
						break;
					}

					affectedCount++;
					m_matchList.Add(proxyBubble.m_logicDef);
				}
			}

			if (m_onEndRayEvent != null)
			{
				m_onEndRayEvent();
			}

			// Spawn force
			var forceObject = SingletonMonoBehavior<BubbleEntityFactory>.Instance.SpawnEntity<PointForceEntity>(EntityType.Type.PointForce);
			forceObject.transform.SetParent(bubbleGame.objectRoot.transform, false);
			forceObject.transform.position = m_bubbleLogic.m_cachedTransform.position;
			// The force radius is twice the explosion radius and its strength is twenty times it,
			// so radius 2 gives 4 and 40.
			forceObject.SetRadius(2 * m_explosionRadius);		
			forceObject.ApplyForce(20 * m_explosionRadius, 0.3f);


			
			// The hang update is requested only when at least one bubble died. The scroll update
			// is requested every time.
			if (affectedCount > 0){
				levelModifyManager.RequestUpdateHangBubble(0.3f);
			}

			levelModifyManager.RequestUpdateLevelScroll();
		}

		public override void OnComplete()
		{
			base.OnComplete();

			if (m_matchList != null) {
				m_matchList.Clear();
				ListPool<BubbleLogicEntity>.Release(m_matchList);
				m_matchList = null;
			}
		}

		public static LMExplosionAction Create(BubbleLogicEntity bubbleLogic, int radius)
		{
			var lmAction = new LMExplosionAction();
			lmAction.m_bubbleLogic = bubbleLogic;
			lmAction.m_explosionRadius = radius;

			return lmAction;
		}
    }
}
