/*
 * Victory dialog. On attach it reads its WinDialogInfo, initialises the star view, plays the win
 * sound and sends a status bar hide message for the bottom bar. OnLayout shows the stars, the
 * level label and the counted-up score. In simple mode it also places a native ad at the replay
 * button, and detaching hides that ad. The next-level click sends result -1 and dismisses.
 */
using System;
using UnityEngine;
using SolneDex.Bubble.Dialog;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 胜利时弹出的对话框.
    /// </summary>
    public class WinDialog : Dialog
    {
        private WinDialogInfo winDialogInfo;

        public StarCountView starCountView;

        public TextMeshProUGUI levelName;

        public UIDialogScore scoreNumber;
		
		public RectTransform mReplayBtn;
		
		/// <summary>
		/// Unity serialises this public field, so the value set in the inspector, Win by default,
		/// is what dialogType reports.
		/// </summary>
		public DialogType.Type DialogTypeName = DialogType.Type.Win;

        public override DialogType.Type dialogType
        {
            get { return DialogTypeName; }
        }

        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            winDialogInfo = dialogInfo as WinDialogInfo;

            starCountView.Init(this);

            // 播放胜利的音效.
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Dialog_Win);

            // 对话框Hide的时候，状态栏需要跟着Hide，不然会被挡住
            int featureFlagHide = (int)StatusBar.Direction.BOTTOM_BAR;
            // The bottom bar flag is passed as it stands to the status bar hide message.
            SendDialogMessage<OnStatusBarHidEvent>(new OnStatusBarHidEvent() { featureFlag = featureFlagHide });
        }

        internal override void onDetachedFromWindow()
        {
            // Relies on winDialogInfo having been set on attach.
            if (winDialogInfo.IsSimple)
            {
                AN_VungleAdProxy.nativeAdHide();
            }
        }

        internal override void OnLayout()
        {
            starCountView.updateStarView(mDialogManager, winDialogInfo.starCount, true);

            if (levelName != null)
            {
                levelName.text = string.Format("LEVEL {0}", winDialogInfo.levelName);
            }

            // Passing true makes the score count up from the currently shown value, as
            // UIDialogScore does.
            scoreNumber.SetScore(winDialogInfo.gameScore, true);

            setupNativeUI();
        }

        private void setupNativeUI()
        {
            // Only simple infos, which take the Treasure type, get the native ad layout.
            if (!winDialogInfo.IsSimple)
            {
                return;
            }
            float offset = 0;
            var camera = winDialogInfo.UICamera;
            // The replay button's height on screen anchors the native ad.
            Vector3 replayBtnPos = camera.WorldToScreenPoint(mReplayBtn.transform.position);
            float btnPosInScreenSpace = replayBtnPos.y;
            bool withBanner = AN_VungleAdProxy.getNativeWithBanner();
            if(withBanner)
            {
                AN_VungleAdProxy.showBanner();

                // An offset can only come from the banner path; without a banner it stays 0 and
                // the dialog does not move.
                offset = AN_VungleAdProxy.getNativeAdWithBannerOffset(btnPosInScreenSpace, 0.9f, camera.orthographicSize, true);
            }
            if (offset > 0) 
            {
                Vector3 pos = gameObject.transform.position;
                // The offset is divided by 100 before it is added to world y, so an offset of 150
                // moves the dialog up 1.5 units.
                float offsetY = pos.y + offset / 100;
                gameObject.transform.position = new Vector3(pos.x, offsetY, pos.z);
                // The button moved with the dialog, so its screen height is measured again before
                // the ad is shown.
                btnPosInScreenSpace = camera.WorldToScreenPoint(mReplayBtn.transform.position).y;
            }
            AN_VungleAdProxy.showNativeAdConvertCoord(btnPosInScreenSpace, 0.9f, camera.orthographicSize, 0, false, true);

        }

        /// <summary>
        /// 下一关按钮点击.
        /// </summary>
        public void onPlayNextLevelClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            OnDialogResultEvent msg;
            msg.type = dialogType;
            msg.resultCode = -1;
            msg.data = null;
            Message<OnDialogResultEvent>.obtain(msg).sendToTarget();

            dismiss(true);
        }
    }
}
