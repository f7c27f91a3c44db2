using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble
{
    /// <summary>
    /// The bottom bar's menu button. A click opens or closes the menu with its animation unless
    /// the button is locked; the menu's back button asks the scene to go back.
    /// </summary>
    public class MenuButton : MonoBehaviour
    {
        [SerializeField]
        private MenuButtonAnim _anim;

        [SerializeField]
        private Transform _expandTop;

        private StatusBar _bar;

        public bool IsOpened { get; private set; }

        public bool IsLocked { get; private set; }

        internal void Init(StatusBar bar)
        {
            _bar = bar;
            _anim.Init();
            _anim.OnCompleted += OnAnimCompleted;
        }

        public void OnMenuSettingClick()
        {
            if (IsLocked)
            {
                return;
            }
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            SetOpen(!IsOpened);
        }

        public void OnBackClick()
        {
            SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            _bar.sendStatusbarMessage(new OnGoBackEvent());
        }

        internal void SetOpen(bool open)
        {
            if (open == IsOpened || _anim.isAnimRunning())
            {
                return;
            }
            IsOpened = open;
            _bar.sendStatusbarMessage(new OnMenuBtnAnim(true, open));
            _anim.setReverse(!open);
            _anim.play();
            _bar.sendStatusbarMessage(new OnMenuButtonClickedEvent(open));
        }

        internal void SetLocked(bool locked)
        {
            IsLocked = locked;
        }

        /// <summary>
        /// World position of the top of the opened menu.
        /// </summary>
        public Vector2 GetExpandTopPos()
        {
            return _expandTop.position;
        }

        private void OnAnimCompleted()
        {
            _bar.sendStatusbarMessage(new OnMenuBtnAnim(false, IsOpened));
        }
    }
}
