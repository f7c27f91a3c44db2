// Stand-in for spine-unity 2.x (Esoteric Software): the skeleton components, data asset and inspector attributes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    // Host-facing: SetAnimation(name, seconds) gives an animation its duration.
    public class SkeletonDataAsset : ScriptableObject
    {
        private readonly Spine.SkeletonData data = new Spine.SkeletonData();

        /// <summary>
        /// The quiet argument is ignored and the same empty in-memory data is always returned;
        /// spine-unity instead reads the asset's skeleton JSON and atlas, caches the result, and
        /// returns null (logging an error unless quiet) when they are missing or fail to load.
        /// </summary>
        public Spine.SkeletonData GetSkeletonData(bool quiet)
        {
            return data;
        }

        public SkeletonDataAsset SetAnimation(string animationName, float duration)
        {
            data.FindAnimation(animationName).Duration = duration;
            return this;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized]
        public bool valid;
        [NonSerialized]
        public Spine.Skeleton skeleton;

        public virtual void Awake()
        {
            Reset();
        }

        // Builds the skeleton from the data asset; without one, every animation lasts the default duration.
        public virtual void Reset()
        {
            // spine-unity's Reset instead logs an error and returns here, leaving valid false.
            if (skeletonDataAsset == null)
            {
                skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            }
            skeleton = new Spine.Skeleton(skeletonDataAsset.GetSkeletonData(false));
            if (!string.IsNullOrEmpty(initialSkinName))
            {
                skeleton.SetSkin(initialSkinName);
            }
            valid = true;
        }

        public virtual void LateUpdate()
        {
            // Builds the mesh in Unity; headless, the pose has nothing to draw.
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;
        [NonSerialized]
        public Spine.AnimationState state;
        [SerializeField]
        private string _animationName;

        public string AnimationName
        {
            get
            {
                if (!valid)
                {
                    return _animationName;
                }
                Spine.TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (!valid)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Reset()
        {
            base.Reset();
            state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        public virtual void Update()
        {
            if (valid)
            {
                state.Update(Time.deltaTime * timeScale);
            }
        }
    }

    public abstract class SpineAttributeBase : Attribute
    {
        public string startsWith;
        public string dataField;

        protected SpineAttributeBase(string startsWith, string dataField)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "") : base(startsWith, dataField)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : SpineAttributeBase
    {
        public SpineSkin(string startsWith = "", string dataField = "") : base(startsWith, dataField)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : SpineAttributeBase
    {
        public SpineSlot(string startsWith = "", string dataField = "") : base(startsWith, dataField)
        {
        }
    }
}
