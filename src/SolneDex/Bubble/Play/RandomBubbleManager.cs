/*
 * Assigns each level a random set of bubble colours. Awake builds the colour order from 1 up to
 * MAX_BUBBLE_COLOR. On each level-setup event, SetupColor refills and reshuffles the unused pool.
 * It then binds slots, either from the numbers in the level's usedColors or from 0 to
 * randomColors-1. getColor binds a slot to one colour drawn from the pool, and getRandomColor
 * picks among the colours bound so far.
 */
using UnityEngine;
using System.Collections.Generic;
using Dest.Math;
using System;

namespace SolneDex.Bubble.Play
{

	public class RandomBubbleManager : BaseGameService
	{
		private Rand rand;
		public override int InitPriority { get { return -1000; } }

		private List<BubbleColor.Color> unusedColorList = new List<BubbleColor.Color>();
		/// <summary>
		/// Both arrays hold nine entries, matching the slot limit enforced in getColor.
		/// </summary>
		private BubbleColor.Color[] _usedColor = new BubbleColor.Color[9];
		private BubbleColor.Color[] _usedColorOrder = new BubbleColor.Color[9];
		private List<BubbleColor.Color> colorOrder = new List<BubbleColor.Color>();


		public BubbleColor.Color[] usedColor { get{ return _usedColor; } }
		public int usedColorCount { private set; get; }
		public BubbleColor.Color[] usedColorOrder { get{ return _usedColorOrder; } }


		// Use this for initialization
		void Awake()
		{
			// Starts at 1, so the colour with value 0 is never put in the pool.
			for (int color=1; color < BubbleColor.MAX_BUBBLE_COLOR; ++color)
				colorOrder.Add((BubbleColor.Color)color);
		}

		public override void OnFinishSetup()
		{
			base.OnFinishSetup();
			this.OnEvent<OnSetupLevelDataEvent>().Subscribe(OnSetupLevelData);
			rand = Rand.Instance;
		}


		private void OnSetupLevelData(OnSetupLevelDataEvent e)
		{
			SetupColor();
		}

		public void SetupColor()
		{
			Reset();

			var levelDef = PlaySceneSettings.Instance.levelDefinition;
			if (levelDef.usedColors != null && levelDef.usedColors.Length > 0)
			{
				foreach (var color in levelDef.usedColors)
					getColor(color);
			}
			else
			{
				for (int i = 0; i < levelDef.randomColors; ++i)
					getColor(i);
			}
		}


		public void Reset()
		{
			unusedColorList.Clear();
			unusedColorList.AddRange(colorOrder);
			for (int i=0; i < _usedColor.Length; ++i)
				_usedColor[i] = BubbleColor.Color.None;

			unusedColorList.Sort((a, b) => {
				return rand.NextInt(-1, 2);
			});
			usedColorCount = 0;
		}

		public BubbleColor.Color getRandomColor()
		{
			if (usedColorCount == 0) return BubbleColor.Color.None;

			int index = rand.NextInt(0, usedColorCount);
			return usedColorOrder[index];
		}


		public BubbleColor.Color getColor(int slot)
		{
			if (slot >= 9)
			{
				Debug.LogError("invalid color " + slot);
				return BubbleColor.Color.None;
			}

			// A bound slot returns its colour, so repeated calls with the same slot agree until
			// Reset.
			var colorType = usedColor[slot];
			if (colorType != BubbleColor.Color.None)
				return colorType;

			// With the pool exhausted, the slot stays unbound and None is returned.
			if (unusedColorList.Count == 0)
				return BubbleColor.Color.None;

			int index = rand.NextInt(0, unusedColorList.Count);
			colorType = unusedColorList[index];
			unusedColorList.RemoveAt(index);

			// Records colours in the order they were bound; getRandomColor samples only from the
			// first usedColorCount entries.
			_usedColorOrder[usedColorCount++] = colorType;
			_usedColor[slot] = colorType;

			return colorType;
		}

	}
}
