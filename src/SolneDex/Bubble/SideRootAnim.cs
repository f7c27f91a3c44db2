/*
 * Drives the show and hide animation of a side status bar root. play starts the show or hide clip
 * only when no clip is running, activating the object first. Once the clip ends, updateAnim
 * reports the mask and hidden state to onCompleted, deactivates the object after a hide and clears
 * the current clip. isOwn decides which flags this animation answers to.
 */
using UnityEngine;


namespace SolneDex.Bubble
{
    public class SideRootAnim : StatusBarAnim
    {
        public Animation animationSidRoot;

        public override int directionMask
        {
            get
            {
                return 6;
            }
        }

        //初始化动画节点
        public override void init()
        {
            if (animationSidRoot == null)
            {
                animationSidRoot = GetComponent<Animation>();
                if (animationSidRoot == null)
                {
                    return;
                }
            }
            // Starts hidden and inactive. If no Animation is found, init returns before this point
            // and the state is left unchanged.
            this._isHid = true;
            curAnimType = null;
            gameObject.SetActive(false);

        }

        public override bool isPlaying()
        {
            return curAnimType != null && animationSidRoot.IsPlaying(curAnimType);
        }

        public override void play(StatusBarAnimType.Type type)
        {
            if (type == StatusBarAnimType.Type.SidRootOut
                || type == StatusBarAnimType.Type.SidRootAnim)
            {
                // A hide request on an inactive object is dropped, since the object is already
                // hidden.
                if ( type == StatusBarAnimType.Type.SidRootOut
                   && !this.gameObject.activeSelf)
                {
                    return;
                }
                string animType = StatusBarAnimType.TypeToName(type);

                // Requests made while a clip is still running are ignored, not queued.
                if (curAnimType == null
                    && !animationSidRoot.IsPlaying(animType))
                {

                    gameObject.SetActive(true);
                    animationSidRoot.Play(animType);
                    curAnimType = animType;
                    this._isHid = (type == StatusBarAnimType.Type.SidRootOut);
                }
            }
        }

        public override void play(int feature, bool isShow)
        {
            if (isOwn(feature))
            {
                StatusBarAnimType.Type type = StatusBarAnimType.Type.SidRootOut;
                if (isShow)
                {
                    type = StatusBarAnimType.Type.SidRootAnim;
                }
                play(type);
            }
        }

        //是否是自己的动画
        protected override bool isOwn(int flag)
        {

            // A flag is owned when both mask bits, with values 2 and 4, are set and the bit with
            // value 1 is clear. So 6 and 14 are owned, while 7 and 2 are not.
            return ((flag & directionMask) == directionMask) && ((flag & 1) == 0);
        }

        protected override void updateAnim()
        {
            if (curAnimType != null && !isPlaying())
            {
                if (onCompleted != null)
                {
                    onCompleted(directionMask, _isHid);
                }
                if (_isHid)
                {
                    gameObject.SetActive(false);
                }
                curAnimType = null;
            }
        }
    }
}
