/*
 * A helper character on a Spine skeleton. PlayHappy puts the happy clip on track 0 once, and
 * Update restores the looping idle when that clip has finished or the track is empty.
 */
using UnityEngine;
using Spine.Unity;
using System;


namespace SolneDex.Bubble.Play
{
    public class PipiHelperEntity : ActorEntity
    {
        public override EntityType.Type entityType => EntityType.Type.PipiHelper;

        /// <summary>
        /// The friend type is set in the inspector and exposed read-only through m_helperName.
        /// </summary>
        [SerializeField]
        PipiFriendType _helperName;

        public PipiFriendType m_helperName => _helperName;

        PipiFriendManager _logic;
        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string _happyAnimationName;

        [SerializeField]
        [SpineAnimation(dataField: "skeletonAnimation")]
        string _idleAnimationName;

        public void SetLogic(PipiFriendManager logic)
        {
            _logic = logic;
        }

        public void PlayHappy()
        {
            skeletonAnimation.state.SetAnimation(0, _happyAnimationName, false);
        }

        void Update()
        {
            Spine.TrackEntry current = skeletonAnimation.state.GetCurrent(0);
            // A looping entry never counts as finished, so once idle is set it is not restarted
            // every frame.
            bool isIdle = current == null || (!current.Loop && current.Time >= current.Animation.Duration);

            if (isIdle)
            {
                skeletonAnimation.state.SetAnimation(0, _idleAnimationName, true);

            }
        }
    }
}
