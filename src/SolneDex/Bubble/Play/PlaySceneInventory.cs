/*
 * Controls the play-scene inventory bar. At Awake it collects the InventoryItem slots, and it
 * refreshes them on game start and whenever an inventory count changes. A click on an item does
 * one of two things: an empty item opens a replenishment dialog, and any other item publishes
 * OnPlayerClickInventoryItemEvent. A consume event deducts one item, reports the use to analytics
 * and refreshes the bar. The count-change handler is attached in OnFinishSetup and detached on
 * game exit. Static helpers map between item types and bubble types. HighlightItem can lift an
 * item out of its slot into a highlight root and later put it back.
 */
using UnityEngine;
using SolneDex.Bubble.Data.Info;
using System;
using SolneDex.Bubble.Modules;
using System.Collections.Generic;
using System.Linq;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.UI.Lobby.ReplenishmentMagic;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.UI.Tutorial;
using SolneDex.Bubble.FB;
using SolneDex.Bubble.Dialog;

namespace SolneDex.Bubble.Play
{
    public class PlaySceneInventory : BaseGameService
    {
        private PlayerProfile _player;

        [SerializeField]
        private GameObject _highlightRoot;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private Canvas _thisCanvas;

        private GameObject _curHighlightSlot;

        List<GameObject> _slotsList = new List<GameObject>();

        private void Awake()
        {
            this.CollectInventoryItem();
        }

        void CollectInventoryItem()
        {
            var items = this.GetComponentsInChildren<InventoryItem>();
            foreach (var item in items)
            {
                // Stores each item's parent slot rather than the item itself. Items are found
                // again through the slot's children, because HighlightItem can move an item out of
                // its slot.
                _slotsList.Add(item.transform.parent.gameObject);
            }
        }

        public void ShowReplenishment(InventoryItemType.Name type)
        {
            var salePropInfo = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo();

            this.Publish<OnShowDialogUIEvent>(new OnShowDialogUIEvent()
            {
                dialogInfo = new ReplenishmentDialogInfo(salePropInfo.getInfoByName(type), true, DialogType.Type.Replenishment, PlayerProfile.ConsumeType.Coin)
            });
        }

        public bool HideTutorial()
        {
            var curTutorial = TutorialManager.Instance.m_curTutorial;
            if (curTutorial == null || curTutorial.Type != TutorialType.Inventory)
            {
                return false;
            }
            curTutorial.StopTutorial();
            return true;
        }

        public void OnInventoryItemClick(InventoryItem item)
        {
            // Runs before the blocked check, so an inventory tutorial stops even when the click is
            // ignored. The result is forwarded as fromTutorial.
            var tutorialHidden = this.HideTutorial();
            if (item.m_blocked)
            {
                return;
            }
            var inventory = PlayerActor.Instance.playerProfile.m_inventory;
            if (inventory.GetItemCount(item.type) <= 0)
            {
                this.ShowReplenishment(item.type);
                return;
            }
            if (item.type == InventoryItemType.Name.MagicBottle)
            {
                // A magic bottle stays blocked after use until a game start calls
                // UpdateItem(true). Count changes refresh the slots without clearing blocks.
                item.SetBlock(true);
            }
            var bubbleType = ItemTypeToBubbleType(item.type);
            this.Publish<OnPlayerClickInventoryItemEvent>(new OnPlayerClickInventoryItemEvent()
            {
                type = item.type,
                bubbleType = bubbleType,
                fromTutorial = tutorialHidden
            });
        }

        public bool lockInventory
        {
            // Write-only; disables interaction for the whole bar through its canvas group.
            set
            {
                this.canvasGroup.interactable = !value;
            }
        }
        public override void OnFinishSetup()
        {
            this.OnEvent<OnGameStartEvent>().Subscribe(this.OnGameStart);
            this.OnEvent<OnComsumeInventoryItemEvent>().Subscribe(this.OnComsumeInventoryItem);
            this.OnEvent<OnGameExitEvent>().Subscribe(this.OnGameExit);

            this._player = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer();
            this._player.m_inventory.OnInventoryCountChange += this.OnInventoryCountChange;
            
            base.OnFinishSetup();
        }

        public void OnInventoryCountChange(InventoryItemType.Name name, int c)
        {
            // Any single item's change refreshes every slot.
            this.UpdateItem(false);
        }

        private void OnGameExit(OnGameExitEvent e)
        {
            // Matches the subscription made in OnFinishSetup.
            this._player.m_inventory.OnInventoryCountChange -= this.OnInventoryCountChange;

        }

        private void OnGameStart(OnGameStartEvent e)
        {
            this.UpdateItem(true);

        }
        
        private void UpdateItem(bool clearBlock = false)
        {
            for (int i = 0; i < this._slotsList.Count; i++)
            {
                var item = this._slotsList[i].GetComponentInChildren<InventoryItem>();
                if(item == null)
                {
                    continue;
                }
                if (clearBlock)
                {
                    item.SetBlock(false);
                }
                item.UpdateState();
            }
        }

        private void OnComsumeInventoryItem(OnComsumeInventoryItemEvent e)
        {
            var inventory = PlayerActor.Instance.playerProfile.m_inventory;
            var type = e.itemType;
            // An explicit item type takes precedence. Otherwise the type is derived from the
            // bubble type, and an unmapped bubble returns with nothing consumed and no refresh.
            if (e.itemType != InventoryItemType.Name.None)
            {
                inventory.ConsumeItem(e.itemType, 1);
            }
            else
            {
                var t = BubbleTypeToItemType(e.bubbleType);
                if(t == InventoryItemType.Name.None)
                {
                    return;
                }
                type = t;
                inventory.ConsumeItem(t, 1);
            }
            // Coin and Award10 are not reported as prop use.
            if (type != InventoryItemType.Name.None && type != InventoryItemType.Name.Coin && type != InventoryItemType.Name.Award10)
            {
                var salePropInfo = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo();
                var info = salePropInfo.getInfoByName(type);
                // Unit price is the bundle cost divided by the bundle size. For example, 90 coins
                // for 3 items gives 30.
                var price = info.spentCoin/info.replenishmentNumber;
                AN_GameAnalytics.UseProp(InventoryItemType.TypeToName(type), 1, price);
            }
            this.UpdateItem();
        }
        
        /// <summary>
        /// Only these four item types map to bubbles; every other type, MagicBottle among them,
        /// gives None. InventoryItem.UpdateImage and the click event rely on this.
        /// </summary>
        public static BubbleType.Type ItemTypeToBubbleType(InventoryItemType.Name type)
        {
            switch (type)
            {
                case InventoryItemType.Name.FireBubble:
                    return BubbleType.Type.FireBubble;
                case InventoryItemType.Name.LavaBubble:
                    return BubbleType.Type.LavaBubble;
                case InventoryItemType.Name.RainbowBuble:
                    return BubbleType.Type.RainbowBubble;
                case InventoryItemType.Name.BombBubble:
                    return BubbleType.Type.BombBubble;
                default:
                    return BubbleType.Type.None;


            }
        }

        /// <summary>
        /// Inverse of ItemTypeToBubbleType for the same four types.
        /// </summary>
        public static InventoryItemType.Name BubbleTypeToItemType(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.FireBubble:
                    return InventoryItemType.Name.FireBubble;
                case BubbleType.Type.BombBubble:
                    return InventoryItemType.Name.BombBubble;
                case BubbleType.Type.RainbowBubble:
                    return InventoryItemType.Name.RainbowBuble;
                case BubbleType.Type.LavaBubble:
                    return InventoryItemType.Name.LavaBubble;
                default:
                    return InventoryItemType.Name.None;
            }
        }

        /// <summary>
        /// Only one item can be highlighted at a time; a second request logs an error and returns
        /// null. Passing true finds the slot whose item has the given type and moves that item
        /// under the highlight root. Passing false moves it back into the remembered slot.
        /// </summary>
        public InventoryItem HighlightItem(InventoryItemType.Name type, bool hightLight)
        {
            if (hightLight)
            {
                if(this._curHighlightSlot != null)
                {
                    Debug.LogError("error");
                    return null;
                }
                this._curHighlightSlot = this._slotsList.FirstOrDefault(go =>
                {
                    var item = go.GetComponentInChildren<InventoryItem>();
                    return item.type == type;
                });

                var currentHighlightItem = this._curHighlightSlot.GetComponentInChildren<InventoryItem>();
                var rect = currentHighlightItem.GetComponent<RectTransform>();
                var rootRect = this._curHighlightSlot.GetComponent<RectTransform>();
                rect.anchorMax = new Vector2(0.5f, 0.5f);
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                // Centred anchors plus the slot's sizeDelta keep the item at the slot's size once
                // it leaves the slot's layout.
                rect.sizeDelta = rootRect.sizeDelta;
                // Keeps the world position, so the item stays where it was on screen.
                currentHighlightItem.transform.SetParent(this._highlightRoot.transform, true);

                return currentHighlightItem;
            }
            else
            {
                var item = this._highlightRoot.transform.GetComponentInChildren<InventoryItem>();
                var rect = item.GetComponent<RectTransform>();
                // Reparents without keeping the world position. Stretch anchors with zero size and
                // position then make the item fill its slot again.
                item.transform.SetParent(this._curHighlightSlot.transform, false);
                rect.anchorMax = Vector2.one;
                rect.anchorMin = Vector2.zero;
                rect.sizeDelta = Vector2.zero;
                rect.anchoredPosition = Vector2.zero;
                this._curHighlightSlot = null;
                return item;
            }
        }
    }
}
