/*
 * Left-side status bar that collects every StatusBarItem beneath it, including inactive ones, and
 * shows or hides them together when a flag is owned by this bar. It also listens for side-item
 * visibility events that toggle a single item by its type.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble
{
    public class LeftStatusBar : StatusBar
    {
        private StatusBarItem[] sbItems;
        
        public override Direction direction
        {
            get { return Direction.LEFT_BAR; }
        }
        
        internal override void init(StatusBarManager statusBarManger)
        {
            base.init(statusBarManger);
            
            // includeInactive is true so items that start hidden are still collected and can be
            // shown later.
            sbItems = GetComponentsInChildren<StatusBarItem>(true);
            foreach (var item in sbItems)
            {
                item.Init(this);
            }
            // Subscribed during init, so events sent before init do not reach this bar.
            statusBarManger.OnEvent<OnStatusBarSideItemVisibleEvent>().Subscribe(OnLeftBarItemVisibleEvent);
        }

        private void OnLeftBarItemVisibleEvent(OnStatusBarSideItemVisibleEvent e)
        {
            var statusBarItem = e.itemType;
            var isShow = e.isShow;
            foreach (var item in sbItems)
            {
                // Only the first item of a matching type is toggled; the break leaves any later
                // item of the same type unchanged.
                if (item.itemType == statusBarItem)
                {
                    if(isShow)
                        item.showBar();
                    else
                        item.hideBar();
                    break;
                }
            }
        }
        
        internal override void showBar(int flag)
        {
            // Flags not owned by this bar are ignored, so one broadcast can target several bars.
            if (!isOwn(flag))
            {
                return;
            }
            foreach (var item in sbItems)
            {
                item.showBar();
            }
        }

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
    }
}
