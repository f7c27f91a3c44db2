/*
 * End-of-level loss dialog in a plain form or a simple-ad form, chosen by LoseDialogInfo.IsSimple.
 * On layout it reads the info, shows "LEVEL n", places a native ad in the simple form and plays
 * the lose sound. In the simple form the ad goes below the replay button, and the dialog shifts up
 * when a banner needs room. On detach it restores the bottom bar only if the player still has
 * health, and it hides the native ad in the simple form. Replay posts -1 and close posts 0; both
 * dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{

    public class LoseDialog : Dialog
    {
        private LoseDialogInfo loseDialogInfo;
        public LayoutElement mReplayBtn;
        public TextMeshProUGUI levelName;
        /// <summary>
        /// Result events take their type from this field, not from the type LoseDialogInfo sets, so
        /// an inspector value decides what listeners see.
        /// </summary>
        public DialogType.Type DialogTypeName = DialogType.Type.Lose;

        public override DialogType.Type dialogType
        {
            get { return DialogTypeName; }
        }
        
        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();

            // While losing, the bottom bar is hidden in favour of the common bar;
            // detach switches them back.
            int flag = (int)StatusBar.Direction.BOTTOM_BAR;
            SendDialogMessage(new OnStatusBarHidEvent{featureFlag = flag});
            flag = StatusBarType.CommonBar;
            SendDialogMessage(new OnStatusBarVisibleEvent{featureFlag = flag });
        }
        
        internal override void onDetachedFromWindow()
        {
            UserProfileManager profileManager = UserProfileManager.Instance;
            PlayerProfile profile = profileManager.GetPlayer();
                
            // With zero health the bars stay as attach left them: bottom bar hidden, common bar
            // shown.
            if (profile.GetHealthCount() > 0)
            {
                int flag = (int)StatusBar.Direction.BOTTOM_BAR;
                OnStatusBarVisibleEvent statusBarEvent = new OnStatusBarVisibleEvent{featureFlag = flag};
                // Sent straight through obtain().sendToTarget instead of SendDialogMessage, which
                // attach uses.
                statusBarEvent.obtain().sendToTarget();

                flag = StatusBarType.CommonBar;
                OnStatusBarHidEvent commonBarEvent = new OnStatusBarHidEvent{featureFlag = flag};
                commonBarEvent.obtain().sendToTarget();
            }
            // loseDialogInfo is set in OnLayout, so this depends on layout having run before
            // detach.
            if (loseDialogInfo.IsSimple)
            {
                AN_VungleAdProxy.nativeAdHide();
            }
        }
        
        internal override void OnLayout()
        {
            // The info is read at layout rather than attach; detach and setupNativeUI both use
            // this field.
            loseDialogInfo = dialogInfo as LoseDialogInfo;
            if (loseDialogInfo == null)
            {
                // do nothing
            }
            
            if (levelName != null)
            {
                // A level of 12 displays as "LEVEL 12".
                levelName.text = string.Format("LEVEL {0}", loseDialogInfo.levelName);
            }
            
            setupNativeUI();
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Game_Lose_2);
        }

        private void setupNativeUI()
        {
            if (!loseDialogInfo.IsSimple)
            {
                return;
            }
            
            //the one of most bottom widget is replay button
            float offset = 0;
            var uiCamer = loseDialogInfo.UICamera;
            var buttomButtonPos = mReplayBtn.transform.position; //Replay
            // Screen-space Y of the replay button, used as the bottom edge where the native ad is
            // placed.
            float bottomScreenY = uiCamer.WorldToScreenPoint(buttomButtonPos).y;
            
            var nativeWithBanner = AN_VungleAdProxy.getNativeWithBanner();
            if (nativeWithBanner)
            {
                AN_VungleAdProxy.showBanner();
                // The offset is computed only when the native ad comes with a banner; otherwise it
                // stays 0 and the dialog does not move.
                offset = AN_VungleAdProxy.getNativeAdWithBannerOffset(bottomScreenY, 0.9f, uiCamer.orthographicSize, true);
            }

            if (offset > 0)
            {
                var dialogPos = transform.position;
                // The offset divided by 100 is added in world units, so an offset of 50 lifts the
                // dialog by 0.5.
                float offsetY = dialogPos.y + offset/100f; //convert dp to %
                transform.position = new Vector2(dialogPos.x, offsetY);
                // Re-measured because the replay button moved together with the dialog.
                bottomScreenY = uiCamer.WorldToScreenPoint(mReplayBtn.transform.position).y;
            }
            // Uses the final button Y with the same 0.9 factor and orthographic size as the offset
            // calculation.
            AN_VungleAdProxy.showNativeAdConvertCoord(bottomScreenY, 0.9f, uiCamer.orthographicSize, 0f, false, true);
        }

        public void playReplayLevelClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = -1,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }

        public void onCloseClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            new OnDialogResultEvent()
            {
                type = dialogType,
                resultCode = 0,
                data = null
            }.obtain().sendToTarget();
            dismiss(true);
        }
    }
    
    public class LoseDialogInfo : DialogInfo
    {
        public LoseDialogInfo(int level, bool isSimple = false, Camera camera = null)
        {
            // The simple form reports LoseSimpleAd as its type, and the plain form reports Lose.
            dialogType = isSimple ? DialogType.Type.LoseSimpleAd : DialogType.Type.Lose;
            levelName = level;
            IsSimple = isSimple;
            UICamera = camera;
        }

        public int levelName { get; private set; }
        public bool IsSimple { get; private set; }
        public Camera UICamera { get; private set; }
    }
}
