/*
 * A row in a challenge reward list. UpdateUI fills the stars, the reward image and the progress
 * from a ChallengeGameStarsInfo, and it remembers the owning dialog. Claiming a reward records the
 * required stars as received, adds the reward to the inventory and reports it to analytics. It
 * then slides the reward icon sideways, and when the tween ends the row's info is removed from the
 * dialog and the row is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Dialog
{
	public class UIChallengeListItem : MonoBehaviour
	{

		public UIChallengeMidPanel mMidPanel;
		public UIStarsLevel mStarsPanel;
		public UIDialogProp mRightProp;   

		public RectTransform mPropItem;

		private ChallengeGameStarsInfo mItemInfo;
		private ChallengeDialog mDialog;

		/// <summary>
		/// Needs a LayoutElement on the same object, since the height comes from its preferred
		/// height.
		/// </summary>
		public float getHeigh ()
		{
			LayoutElement le = GetComponent<LayoutElement> ();
			return le.preferredHeight;
		}

		public UIChallengeListItem Clone ()
		{

				// The copy is reparented with worldPositionStays false and given unit scale, so it
				// sits in the same layout as the original.
				UIChallengeListItem item = Instantiate<UIChallengeListItem> (this);
				item.gameObject.SetActive(false);
				item.transform.SetParent (transform.parent, false);
				item.transform.localScale = new Vector3 (1, 1, 1);
				item.gameObject.SetActive(true);
				return item;

		}

		public void UpdateUI (ChallengeDialog dialog, ChallengeGameStarsInfo info, int curStars)
		{
			
				mStarsPanel.UpdateStarsUI (info.starLevel);
				mRightProp.UpdatePropUI (info.img, info.rewardNumber);
				mMidPanel.UpdateUI (info.desc, curStars, info.requestStars); 
				
				// These are kept for the receive handler and the removal in OnDestory; until
				// UpdateUI runs, the receive handler returns at once.
				mItemInfo = info;
				mDialog = dialog;
		}

		/// <summary>
		/// Unregisters this row's info from the owning dialog and destroys the row immediately;
		/// doReceivedAnim calls it when the tween completes.
		/// </summary>
		public void OnDestory ()
		{
			
				mDialog.removeListItemInfo (mItemInfo);
				DestroyImmediate (gameObject);
			
		}

		public void OnReceiveBtnClicked ()
		{
				if (mItemInfo == null)
						return;
				// Disabled first, so the button takes no further clicks while the reward animation
				// runs.
				mMidPanel.mReceiveBtn.interactable = false;

				SingletonMonoBehavior<AudioManager>.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);
				PlayerProfile player = SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer ();
				player.SaveReceivedChallengeStar (mItemInfo.requestStars);
				PlayerInventory inventory = player.m_inventory;
				inventory.AddItem (mItemInfo.rewardName, mItemInfo.rewardNumber);

				if (mItemInfo.rewardName == InventoryItemType.Name.Coin) {
						AN_GameAnalytics.ExtraBonus (mItemInfo.rewardNumber, 3);
				} else if (mItemInfo.rewardName != InventoryItemType.Name.None) {
						ReplenishmentPropsInfoList propsList = SingletonMonoBehavior<ResourceManager>.Instance.getSalePropsInfo ();

						ReplenishmentPropsInfo itemInfo = propsList.getInfoByName (mItemInfo.rewardName);
						// Unit price for analytics uses integer division, so spentCoin 100 for
						// replenishmentNumber 5 gives 20. The price falls back to 1 when no sale
						// info exists for the reward.
						int itemPrice = 1;
						if (itemInfo != null) {
								itemPrice = itemInfo.spentCoin / itemInfo.replenishmentNumber;
						}

						AN_GameAnalytics.ExtraBonus (InventoryItemType.TypeToName (mItemInfo.rewardName), mItemInfo.rewardNumber, itemPrice, 3);
				} 
				doReceivedAnim ();
		}

		private void doReceivedAnim ()
		{
				Vector3[] path = new Vector3[2];

				Vector3 propPos = mPropItem.position;
				// The icon moves along x from -2.8 to 5.29 in world units, at its current height
				// and depth, over 0.7 seconds.
				path [0] = new Vector3 (-2.8f, propPos.y, propPos.z);
				path [1] = new Vector3 (5.29f, propPos.y, propPos.z);

				mPropItem.DOPath (path, 0.7f, PathType.CatmullRom, PathMode.Full3D).SetEase (Ease.OutQuart).OnComplete (delegate() {
						OnDestory ();
				});
		}
	
	}
}
