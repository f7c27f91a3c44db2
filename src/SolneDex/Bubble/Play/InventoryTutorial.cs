/*
 * Highlights one inventory item chosen by level index and places a hole overlay over it. The hole
 * is positioned by mapping the item's world position into the HighLightRoot canvas. StopTutorial
 * removes the hole and the highlight before the base raises completion.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
	public class InventoryTutorial : BaseTutorial
	{
		
		[SerializeField]
		private CanvasGroup _canvasGroup;

		private InventoryItemType.Name _itemType;

		[SerializeField]
		private GameObject _holePrefab;
		private GameObject _holeGameobject;

	    public override TutorialType Type { get { return TutorialType.Inventory; } }

		public override void ShowTutorial ()
		{
			base.ShowTutorial ();

			var itemType = GetInventoryType ();
			// A level with no item mapping logs an error and leaves the tutorial running with no
			// highlight.
			if (itemType == InventoryItemType.Name.None)
			{
				Debug.LogError ("invalid tutorial");
				return;
			}

			_itemType = itemType;
			var item = GamePlayScene.Instance.inventoryBar.HighlightItem(itemType, true);

			_holeGameobject = MaskItem (item);
		}

		private GameObject MaskItem(InventoryItem item)
		{
			var go = GameObject.Instantiate (_holePrefab);
			var highLightRoot = GameObject.FindGameObjectWithTag ("HighLightRoot");

			// The world position goes to screen space through the main camera, then into
			// HighLightRoot's local rectangle, so the hole lands over the item whatever the canvas
			// scale.
			var screenPoint = GamePlayScene.Instance.mainCamera.WorldToScreenPoint (item.transform.position);
			Vector2 localpoint;
			RectTransformUtility.ScreenPointToLocalPointInRectangle (highLightRoot.transform as RectTransform, 
				screenPoint, GamePlayScene.Instance.mainCamera, out localpoint);

			go.transform.SetParent (highLightRoot.transform, false);
			RectTransform r = go.GetComponent<RectTransform> ();
			// Fixed offset from the item's centre in the root's local units.
			r.anchoredPosition = localpoint + new Vector2 (-5, 30f);

			return go;
		}

		/// <summary>
		/// Levels 10 to 13 use lava, 14 bomb, 15 fire, 16 magic bottle and 5 rainbow; every other
		/// level gives None.
		/// </summary>
		private InventoryItemType.Name GetInventoryType()
		{
			switch (m_levelIndex) {
			case 11:
	    	case 12:
	        case 13:
	        case 10:
				return InventoryItemType.Name.LavaBubble;
	        case 16:
	        	return InventoryItemType.Name.MagicBottle;
	        case 14:
	        	return InventoryItemType.Name.BombBubble;
	        case 15:
	        	return InventoryItemType.Name.FireBubble;
			case 5:
				return InventoryItemType.Name.RainbowBuble;
			}

			return InventoryItemType.Name.None;
		}

		public override void StopTutorial()
		{
			// Cleanup runs before base.StopTutorial because the completion handler may destroy
			// this object.
			GameObject.Destroy (_holeGameobject);
			GamePlayScene.Instance.inventoryBar.HighlightItem (_itemType, false);
			base.StopTutorial ();
		}
	}
}
