using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// After a win, fires the ammo left in the queue as a bonus fountain.
    /// </summary>
    public class BubbleFountain : MonoBehaviour
    {
        [SerializeField]
        float _interval = 0.1f;

        [SerializeField]
        float _upSpeed = 8f;

        [SerializeField]
        float _sideSpeed = 2f;

        public bool IsRunning { get; private set; }

        public void StartFountain()
        {
            IsRunning = true;
            StartCoroutine(_Fountain());
        }

        /// <summary>
        /// The loaded bubbles go first, then the queue; each leaves the turret upwards and falls
        /// as a hanging bubble into the buckets.
        /// </summary>
        IEnumerator _Fountain()
        {
            GamePlayScene playScene = GamePlayScene.Instance;
            BubbleShooterManager shooter = playScene.bubbleShooter;
            while (shooter.GetBubbleQueueCount() > 0)
            {
                BubbleLogicEntity bubble = shooter.GetBubbleAmmoSlot(BubbleSlotName.First).ConsumeAmmo()
                    ?? shooter.GetBubbleAmmoSlot(BubbleSlotName.Second).ConsumeAmmo()
                    ?? shooter.InstanceTopAmmoInQueue();
                if (bubble == null)
                {
                    yield return null;
                    continue;
                }
                Vector3 from = shooter.GetFirstSlotPosition();
                bubble.transform.SetParent(playScene.levelTransform.hangRoot.transform, false);
                bubble.transform.position = new Vector3(from.x, from.y, -1f);
                bubble.transform.localScale = Vector3.one;
                bubble.TriggerState(BubbleState.Hang, true);
                bubble.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-_sideSpeed, _sideSpeed), _upSpeed);
                shooter.UpdateQueueCountLabel();
                yield return new WaitForSeconds(_interval);
            }
            IsRunning = false;
        }
    }
}
