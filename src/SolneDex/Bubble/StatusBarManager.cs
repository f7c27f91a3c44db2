/*
 * Coordinates the left, right, top and bottom status bars and the StatusBarAnim components under
 * this object, reacting to show, hide and lock events from the dispatcher. Shown bars are kept as
 * bit flags in curShowMask; a flag is set when a show event arrives and cleared only when a hide
 * animation reports completion. The canvas GraphicRaycaster, and with it input on the bars, is on
 * only while some flag is set and no lock is held. Lock requests are reference-counted. Init also
 * publishes the instance through Instance and routes the device back button to the bottom bar's
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;
using SolneDex.Core;
using SolneDex.Bubble.Dialog;
using UnityEngine.UI;

namespace SolneDex.Bubble
{
    public class StatusBarManager : BaseGameService
    {
        [SerializeField]
        StatusBar leftbar;
        [SerializeField]
        StatusBar rightbar;
        [SerializeField]
        StatusBar topbar;
        [SerializeField]
        BottomStatusBar bottombar;
        [SerializeField]
        GraphicRaycaster canvasRaycast;
        public DimLayer statusBarDim;

        /// <summary>
        /// Static flag read by the back-button handler; the back button opens the menu only while
        /// it is true.
        /// </summary>
        public static bool IsGameInterface;

        public static StatusBarManager Instance
        {
            get;
            private set;
        }
        public override void OnFinishSetup()
        {
            Init();
            base.OnFinishSetup();
        }
        private void Init()
        {
            Instance = this;
            // Includes inactive children, so animations on currently hidden bars are also
            // initialised and subscribed.
            StatusBarAnim[] arr = gameObject.GetComponentsInChildren<StatusBarAnim>(true);
            statusBarAnimList.AddRange(arr);
            setupStatusBarAnim();
            setupStatusBar(this);
            if (statusBarDim != null)
            { statusBarDim.Init(); }

            this.OnEvent<OnStatusBarVisibleEvent>().Subscribe(OnStatusBarShowEvent);
            this.OnEvent<OnStatusBarHidEvent>().Subscribe(statusBarHidEvent);
            this.OnEvent<SystemBarCmdLockAll>().Subscribe(CmdLockAllSystemBar);
            // Input starts off and stays off until a bar is shown.
            enableCanvasRaycast(false);

            LocalPushManager.Instance.OnDeviceBackBtnPressed = OnDeviceBackCallback;
        }

        public void OnDeviceBackCallback()
        {
            if (IsGameInterface && bottombar != null && bottombar.isActiveAndEnabled)
            {
                bottombar.menuButton.OnMenuSettingClick();
            }
        }
           
       
        /// <summary>
        /// return the top position of the expanded bottom menu button, if menu button isn't shown return zero vector
        /// </summary>
        /// <returns></returns>
        public Vector2 GetMenuBtnTopPos()
        {
            Vector2 pos = Vector2.zero;
            if(bottombar != null && bottombar.isActiveAndEnabled)
            {
                pos = bottombar.menuButton.GetExpandTopPos();
            }

            return pos;
        }
        /// <summary>
        /// Only the bottom bar is handled. The offset moves the bar's parent and adds up over
        /// calls, e.g. two calls with 50 raise it by 100.
        /// </summary>
        public void setStatusBarOffset(StatusBar.Direction which, float offset)
        {
            switch (which)
            {
                case StatusBar.Direction.BOTTOM_BAR:
                    RectTransform rt = bottombar.transform.parent.GetComponent<RectTransform>();
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + offset);
                    break;
            }
        }

        public bool isMenuBtnOpened()
        {
            return bottombar.isMenuBtnOpened();
        }
        
        public bool isMenuBtnLocked()
        {
            return bottombar.isMenuBtnLocked();
        }

        /// <summary>
        /// Number of outstanding lock-all requests; the bars count as locked whenever it is above
        /// zero.
        /// </summary>
        int lockAllRef = 0;

        public bool isAllLocked()
        {
            return lockAllRef!=0;
        }
        /// <summary>
        /// Bit flags of the bars that are shown or still hiding, using StatusBar.Direction values
        /// as the bits.
        /// </summary>
        int curShowMask = 0;

        public bool isVisibleStatusBar(StatusBar.Direction which)
        {
            return (curShowMask & (int)which) != 0;
        }

        private void CmdLockAllSystemBar(SystemBarCmdLockAll cmd)
        {
            var oldLocked = isAllLocked();

            if (cmd.lockAll)
            {
                lockAllRef++;
            }
            else
            {
                // Unlocking never takes the count below zero, so an extra unlock is ignored.
                lockAllRef = Mathf.Max(lockAllRef - 1, 0);
            }

            // Example: two locks followed by one unlock leave the count at 1, so the raycaster is
            // left unchanged.
            var newLocked = isAllLocked();
            if (oldLocked != newLocked)
            {
                // isAllLocked state change, update raycast state.
                enableCanvasRaycast(!isAllLocked() && curShowMask != 0);
            }
        }

        private void OnStatusBarShowEvent(OnStatusBarVisibleEvent e)
        {
            // Input is turned on before the flags are set. While locked it stays off, and
            // CmdLockAllSystemBar turns it back on when the last lock is released and some bar is
            // showing.
            if(!isAllLocked())
            {
                enableCanvasRaycast(true);
            }

            curShowMask |= e.featureFlag;
            for (int i = 0; i < statusBarAnimList.Count; ++i)
            {
                StatusBarAnim sbAnim = statusBarAnimList[i];
                sbAnim.play(e.featureFlag, true);
            }
            leftbar.showBar(e.featureFlag);
            rightbar.showBar(e.featureFlag);
            bottombar.showBar(e.featureFlag);
            topbar.showBar(e.featureFlag);

        }

        /// <summary>
        /// Leaves curShowMask untouched; the flags are cleared in onCompleted once each hide
        /// animation finishes.
        /// </summary>
        private void statusBarHidEvent(OnStatusBarHidEvent e)
        {
            for (int i = 0; i < statusBarAnimList.Count; ++i)
            {
                StatusBarAnim sbAnim = statusBarAnimList[i];
                sbAnim.play(e.featureFlag, false);
            }
            leftbar.hidBar(e.featureFlag);
            rightbar.hidBar(e.featureFlag);
            bottombar.hidBar(e.featureFlag);
            topbar.hidBar(e.featureFlag);

        }
        private void setupStatusBarAnim()
        {
            for (int i = 0; i < statusBarAnimList.Count; ++i)
            {
                StatusBarAnim sbAnim = statusBarAnimList[i];
                sbAnim.init();
                sbAnim.onCompleted += onCompleted;
            }
        }
        private void setupStatusBar(StatusBarManager sm)
        {
            leftbar.init(sm);
            rightbar.init(sm);
            bottombar.init(sm);
            topbar.init(sm);
        }

        void enableCanvasRaycast(bool enable)
        {
            canvasRaycast.enabled = enable;
        }

        private List<StatusBarAnim> statusBarAnimList = new List<StatusBarAnim>();

        /// <summary>
        /// Called by every StatusBarAnim when it finishes. Only a finished hide clears its flags,
        /// and the raycaster goes off once no bar is left showing.
        /// </summary>
        private void onCompleted(int flag, bool isHid)
        {
            if (isHid)
            {
                curShowMask &= ~flag;
                if (curShowMask == 0)
                {
                    enableCanvasRaycast(false);
                }
            }
        }
    }
}
