/*
 * Second-order ammo slot driven by an animated actor. It refills from the shooter's ammo queue and
 * passes its bubble on to the target slot with an arcing tween. SlotUpdate, called from outside,
 * runs the auto-reload and auto-fill checks when their flags are set. FillTargetSlot sets
 * m_dropingBubble and m_isDroping and starts _DropBubble, which waits for the actor's ready state,
 * announces the bubble to the target, moves it along the arc, finishes the handoff and clears
 * m_isDroping. The animator's has-bubble and fill-bubble flags are kept in step with these stages.
 */
using UnityEngine;
using System.Collections;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using DG.Tweening;


namespace SolneDex.Bubble.Play
{
	public class PipiBubbleSlot : BaseAmmoSlot {

        public bool m_isDroping { get; protected set; }

        private bool m_fillingTarget = false;

        public PipiActorAnimatorEntity m_pipiActor;

        public bool m_autoReload;
        public bool m_autoFillTarget;

        #region UNITY
        [SerializeField]
        private float _dropSpeed = 4f;
        #endregion

        public override BubbleSlotName order
        {
            get
            {
                return BubbleSlotName.Second;
            }
        }

        public override bool IsBusy
        {
            get
            {
                // m_isDroping covers the frames before the target is told about the drop, when the
                // base flags alone might not show the slot as busy.
                return base.IsBusy || m_isDroping;
            }
        }

        public override void FillSlot(BubbleLogicEntity ammo, float speed = -1  )
        {
            // A null bubble changes nothing, including the animator.
            if( ammo == null )
            {
                return;
            }

            // The has-bubble flag is raised before the base class decides whether to accept the
            // bubble.
            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idHasBubble, true);
            base.FillSlot(ammo, speed);
        }


        private IEnumerator _DropingBubbleToTarget()
        {            
            var pos1 = m_dropingBubble.transform.position;
            var pos3 = m_targetBubbleSlot.transform.position;
            var pos2 = new Vector3();

            // The arc's control point is 0.5 above the start, halfway across horizontally, at the
            // target's depth. For example, a start of (0,0) and a target of (2,-1) give (1,0.5).
            pos2.y = pos1.y + 0.5f;
            pos2.x = pos1.x + ( pos3.x - pos1.x ) / 2;
            pos2.z = pos3.z;

            m_dropingBubble.transform.position = pos1;

            Vector3[] path = new Vector3[] { pos1, pos2, pos3 };

            // With SetSpeedBased, _dropSpeed (4 by default) is units per second, so a longer arc
            // takes longer.
            var tween= m_dropingBubble.transform.DOPath(path, _dropSpeed, PathType.CatmullRom, PathMode.Full3D)
                .SetSpeedBased();

            yield return tween.WaitForCompletion();
        }

        private IEnumerator _DropBubble()
        {
            // Waits one frame so the animator changes happen after FillTargetSlot has returned.
            yield return null;

            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idHasBubble, true);

            // Polls every frame until the actor reports its ready state; the drop does not
            // continue until then.
            while (!m_pipiActor.IsInReadyState())
            {
                yield return null;
            }
            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idFillBubble, true);                       
            
            // The target is told about the incoming bubble only now. Until this point, m_isDroping
            // is what stops other drops from starting.
            m_targetBubbleSlot.OnStartDropBubble(m_dropingBubble);

            // has-bubble stays true only if this slot still holds a bubble or is already receiving
            // another one.
            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idHasBubble, (m_bubble != null || m_incomingBubble != null) ? true : false);

            // Reparenting keeps the world position, so the tween starts exactly where the bubble
            // was and ends under the target.
            m_dropingBubble.transform.SetParent(m_targetBubbleSlot.transform, true);
            
            yield return StartCoroutine(_DropingBubbleToTarget());

            // m_isDroping is still true while OnDropComplete raises its event, so listeners still
            // see this slot as busy.
            OnDropComplete();

            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idFillBubble, false);
            m_isDroping = false;
        }

        public void SlotUpdate()
        {
            if (m_autoReload)
            {
                AutoReloadUpdate();
            }
            if (m_autoFillTarget)
            {
                AutoFillTargetUpdate();
            }            
        }

        private void AutoReloadUpdate()
        {
            // Reloads only when the slot is fully idle: nothing held, nothing in transit either
            // way, and the actor not animating.
            if (m_bubble != null ||
                m_incomingBubble != null ||
                m_dropingBubble != null ||
                m_pipiActor.IsAnimtionBusy ||
                m_isDroping 
                )
                return;

            var topBubble = GamePlayScene.Instance.bubbleShooter.InstanceTopAmmoInQueue();
            if (topBubble != null)
                FillSlot(topBubble, -1);
        }

        private void AutoFillTargetUpdate()
        {
            // Feeds the target only when it holds nothing and has no transfer of its own.
            if (m_targetBubbleSlot.m_bubble != null ||
                m_targetBubbleSlot.m_incomingBubble != null ||
                m_targetBubbleSlot.m_dropingBubble != null)
                return;

            if (m_bubble == null || m_incomingBubble != null || m_dropingBubble != null)
                return;

            if (m_pipiActor.IsAnimtionBusy || m_isDroping)
                return;

            FillTargetSlot();
        }


        public override void FillTargetSlot( BubbleLogicEntity bubble = null, float speed = -1 )
        {

            // The actor is calmed whenever the game is in the Playing state, even if a check below
            // then rejects the drop.
            if (GamePlayScene.Instance.gameMode.m_curGameState == GameState.Playing)
            {
                m_pipiActor.Calm();
            }
            

            if (m_dropingBubble != null)
            {
                Debug.LogError("error");
                return;
            }            

            if (m_isDroping)
            {
                return;
            }
            if (m_targetBubbleSlot.m_bubble != null || m_targetBubbleSlot.m_incomingBubble != null)
            {                
                return;
            }            

            // An explicit bubble is accepted only when the slot is empty; otherwise the held
            // bubble is the one sent.
            if(bubble != null && m_bubble != null)
            {
                Debug.LogError("Error");
                return;
            }

            if (m_bubble != null)
            {
                m_dropingBubble = m_bubble;
                m_bubble = null;
            }
            else if(bubble!= null)
            {
                m_dropingBubble = bubble;
            }
            else
            {
                Debug.LogError("error");
                return;
            }

            // Set before the coroutine starts, so a second call in the same frame returns at the
            // m_isDroping check above.
            m_isDroping = true;
            StartCoroutine(_DropBubble());
        }

        public void OnFillTargetSlotComplete()
        {
            // Lets outside code finish a pending handoff; it does not clear m_isDroping.
            OnDropComplete();
        }

        protected override void OnFinishDropBubble(BubbleLogicEntity bubble)
        {
            // The has-bubble flag is raised before the base class checks that this is the
            // announced bubble.
            m_pipiActor.m_animator.SetBool(m_pipiActor.m_idHasBubble, true);

            base.OnFinishDropBubble(bubble);


        }
    }

}
