/*
 * First-order slot that holds the bubble ready to fire and can pass it to its target slot along an
 * arcing tween. FillTargetSlot chooses the held bubble or the one passed in and starts
 * _DropBubble. That coroutine announces the bubble to the target at once, tweens it, then calls
 * OnDropComplete so the target adopts it. Unlike the actor-driven slot, it never waits on an
 * animator.
 */
using UnityEngine;
using System.Collections;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using DG.Tweening;


namespace SolneDex.Bubble.Play
{
	public class TurretBubbleSlot : BaseAmmoSlot {

        public bool m_isDroping { get; protected set; }

        #region UNITY
        [SerializeField]
        private BubbleSlotName _order;
        
        [SerializeField]
        private float _dropSpeed = 4f;
        #endregion


        public override BubbleSlotName order
        {
            get
            {
                // Always reports First.
                return BubbleSlotName.First;
            }
        }

        public override bool IsBusy
        {
            get
            {
                return base.IsBusy || m_isDroping; 
            }
        }

        public override void FillSlot(BubbleLogicEntity ammo, float speed = -1)
        {            
            base.FillSlot(ammo, speed);
        }

        private IEnumerator _DropingBubbleToTarget()
        {
            var pos1 = m_dropingBubble.transform.position;
            var pos3 = m_targetBubbleSlot.transform.position;
            var pos2 = new Vector3();

            pos2.y = pos1.y + 0.5f;
            pos2.x = pos1.x + (pos3.x - pos1.x) / 2;
            // The control point sits 0.5 above the start, halfway across horizontally, at the
            // target's depth. For example, a start of (1,0) and a target of (3,2) give (2,0.5).
            pos2.z = pos3.z;

            Vector3[] path = new Vector3[] { pos1, pos2, pos3 };

            var tween = m_dropingBubble.transform.DOPath(path, _dropSpeed, PathType.CatmullRom, PathMode.Full3D)
                .SetSpeedBased();

            yield return tween.WaitForCompletion();
        }

        private IEnumerator _DropBubble()
        {
            // The target is marked as receiving before the tween starts, so it counts as busy for
            // the whole flight.
            m_targetBubbleSlot.OnStartDropBubble(m_dropingBubble);     

            yield return StartCoroutine(_DropingBubbleToTarget());

            // OnDropComplete makes the target adopt the bubble and clears m_dropingBubble, which
            // ends this slot's busy state.
            OnDropComplete();

            m_isDroping = false;
        }

        public override void FillTargetSlot(BubbleLogicEntity bubble = null, float speed = -1)
        {

            // A drop already pending through m_dropingBubble blocks a new one.
            if (m_dropingBubble != null || m_isDroping )
            {
                Debug.LogError("error");
                return;
            }

            // Returns quietly when the target already holds or awaits a bubble.
            if (m_targetBubbleSlot.m_bubble != null || m_targetBubbleSlot.m_incomingBubble != null)
            {
                return;
            }

            if (bubble != null && m_bubble != null)
            {
                Debug.LogError("Error");
                return;
            }

            // The held bubble takes precedence; a passed-in bubble is used only when the slot is
            // empty.
            if (m_bubble != null)
            {
                m_dropingBubble = m_bubble;
                m_bubble = null;
            }
            else if (bubble != null)
            {
                m_dropingBubble = bubble;
            }
            else
            {
                Debug.LogError("error");
                return;
            }

            StartCoroutine(_DropBubble());
        }
    }

}
