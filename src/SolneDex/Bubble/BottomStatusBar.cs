/*
 * Bottom status bar that owns the menu button. Init sets up the button and subscribes to the menu
 * open and lock commands, which pass their payload straight to the button. Show and hide calls do
 * anything only when isOwn accepts the flag.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Bottom bar holding the menu button. It follows the open and lock commands sent to the
    /// status bar, and hiding it closes the menu.
    /// </summary>
    public class BottomStatusBar : StatusBar
    {
        [SerializeField]
        private MenuButton _menuButton;

        public MenuButton menuButton
        {
            get { return _menuButton; }
        }

        public override Direction direction
        {
            get { return Direction.BOTTOM_BAR; }
        }

        internal override void init(StatusBarManager statusBarManger)
        {
            base.init(statusBarManger);
            _menuButton.Init(this);
            // Any sender of these commands can open, close, lock or unlock the menu through this
            // bar.
            registerCommand<SystemBarCmdCtrMenuBtn>(cmd => _menuButton.SetOpen(cmd.open));
            registerCommand<SystemBarCmdLockMenuBtn>(cmd => _menuButton.SetLocked(cmd.lockBtn));
        }

        internal override void showBar(int flag)
        {
            if (!isOwn(flag))
            {
                return;
            }
            gameObject.SetActive(true);
        }

        internal override void hidBar(int flag)
        {
            if (!isOwn(flag))
            {
                return;
            }
            // Unlike showBar, hiding leaves the bar's GameObject active and only closes the menu.
            _menuButton.SetOpen(false);
        }

        public bool isMenuBtnOpened()
        {
            return _menuButton.IsOpened;
        }

        public bool isMenuBtnLocked()
        {
            return _menuButton.IsLocked;
        }
    }
}
