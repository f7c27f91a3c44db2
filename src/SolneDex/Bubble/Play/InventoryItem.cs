/*
 * One inventory slot button in the play scene, showing an item's sprite, its count and its lock
 * and block state. UpdateState drives the display. A None type locks the slot; otherwise it sets
 * the sprite, checks the lock unless the "OpenMode" game-data flag is on, and shows the count.
 * SetLock switches the whole slot's look and clickability. SetBlock only records m_blocked and
 * toggles the block image component. SetLock turns the block image's GameObject on or off, so the
 * overlay shows only when the slot is unlocked and also blocked.
 */
using SolneDex.Bubble.Modules;
using SolneDex.Bubble.UI.Lobby;
using SolneDex.Bubble.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
    public class InventoryItem : MonoBehaviour
    {
        public InventoryItemType.Name type
        {
            get { return this._type; }
        }

        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private Image _itemImage;
        [SerializeField]
        private Sprite _lockBgSprite;
        [SerializeField]
        private Sprite _normalBgSprite;
        [SerializeField]
        private InventoryItemType.Name _type;
        [SerializeField]
        private TMPro.TextMeshProUGUI _countText;
        [SerializeField]
        private Image _countImageBg;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image _blockImage;

        /// <summary>
        /// PlaySceneInventory.OnInventoryItemClick reads this and ignores clicks while it is true;
        /// the button itself stays interactable.
        /// </summary>
        public bool m_blocked
        {
            get;
            protected set;
        }

        public void SetLock(bool locked)
        {
            if (locked)
            {
                this._backgroundImage.sprite = this._lockBgSprite;
                this.button.interactable = false;
                this._itemImage.enabled = false;
                this._countImageBg.gameObject.SetActive(false);
                this._blockImage.gameObject.SetActive(false);
            }
            else
            {
                this._backgroundImage.sprite = this._normalBgSprite;
                this.button.interactable = true;
                this._itemImage.enabled = true;
                this._countImageBg.gameObject.SetActive(true);
                this._blockImage.gameObject.SetActive(true);
            }
        }

        public void SetBlock(bool blocked)
        {
            this.m_blocked = blocked;
            // Changes the Image component's enabled state, not its GameObject, so it does not
            // interfere with SetLock.
            this._blockImage.enabled = this.m_blocked;
        }

        private void UpdateImage()
        {
            // Only item types that map to a bubble type get a sprite from the bubble entity. Other
            // types keep whatever sprite the Image already has.
            var bubbleType = PlaySceneInventory.ItemTypeToBubbleType(this.type);
            if(bubbleType == BubbleType.Type.None)
            {
                return;
            }
            var bubbleEntity = SingletonMonoBehavior<BubbleEntityManager>.Instance.GetEntityByBubbleType(bubbleType);
            this._itemImage.sprite = bubbleEntity.inventorySprite;
        }

        public void UpdateState()
        {
            if(this.type == InventoryItemType.Name.None)
            {
                this.SetLock(true);
                return;
            }
            this.UpdateImage();
            var p = PlayerActor.Instance.playerProfile;
            var inventory = p.m_inventory;
            // With OpenMode on, every item with a non-None type is shown unlocked, whatever the
            // inventory says.
            var openMode = SingletonMonoBehavior<GameDataService>.Instance.GetBool("OpenMode", false);
            bool locked = false;
            if (!openMode)
            {
                locked = inventory.IsItemLock(type);
            }
            if(locked)
            {
                this.SetLock(true);
                return;
            }
            this.SetLock(false);

            var itemCount = inventory.GetItemCount(type);
            if(itemCount <= 0)
            {
                // Zero or negative counts show "+". Clicking such a slot opens the replenishment
                // dialog through PlaySceneInventory instead of using the item.
                this._countText.text = "+";
            }
            else
            {
                this._countText.text = itemCount.ToString();
            }


        }

        public override string ToString()
        {
            return string.Format("[InventoryItem: type={0}]", type);
        }
    }
}
