/*
 * Shows or hides all of the right status bar's items together when a show or hide flag belongs to
 * this bar. It also toggles single items by type when a side-item visibility event arrives.
 */
namespace SolneDex.Bubble
{
    public class RightStatusBar: StatusBar
    {
        private StatusBarItem[] sbItems;

        public override Direction direction { get { return Direction.RIGHT_BAR; } }

        internal override void init (StatusBarManager statusBarManger )
        {
            base.init(statusBarManger);
            // Passing true also collects items on inactive objects, so hidden items can be shown
            // later.
            sbItems = GetComponentsInChildren<StatusBarItem>(true);
            foreach (var item in sbItems)
            {
                item.Init(this);
            }
            statusBarManger.OnEvent<OnStatusBarSideItemVisibleEvent>().Subscribe(OnRightBarItemVisibleEvent);
            
        }

        //展示状态栏
        internal override void showBar(int flag)
        {
            if (!isOwn(flag))
            {
                return;
            }
            foreach (var item in sbItems)
            {
                item.showBar();
            }
         
        }

        //隐藏状态栏
        internal override void hidBar(int flag)
        {
            if (!isOwn(flag))
            {
                return;
            }
            foreach (var item in sbItems)
            {
                item.hideBar();
            }
          
        }

        void OnRightBarItemVisibleEvent(OnStatusBarSideItemVisibleEvent e)
        {
            StatusBar.ItemType itemType = e.itemType;
            bool isShow = e.isShow;
            foreach (var item in sbItems)
            {
                // Only the first item of the requested type is toggled; later items of the same
                // type are left alone.
                if (item.itemType == itemType)
                {
                    if (isShow)
                    {
                        item.showBar();
                    }
                    else
                    {
                        item.hideBar();
                    }
                    break;
                }
            }
        }
    }
}
