/*
 * Maps each bubble colour to its sprite using a list set in the inspector; the list is sorted by
 * colour value once setup finishes, and GetRegularSprite then indexes it directly by colour.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class BubbleSpriteManager : BaseGameService
    {
        [Serializable]
        public class ColorSprite
        {
            public BubbleColor.Color     color;
            public Sprite                sprite;
        }
        [SerializeField] List<ColorSprite>          colorSpriteList; // none color is not included
        
        public override int InitPriority
        {
            get
            {
                return -2000;
            }
        }
        
        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            colorSpriteList.Sort( (a, b) => { return (int)a.color - (int)b.color; } );
        }

        public Sprite GetRegularSprite( BubbleColor.Color c )
        {
            if ( c == BubbleColor.Color.None )
            {
                Debug.LogError( "cannot get sprite for color none" );
                return null;
            }
            // The lookup relies on the sorted list holding exactly one entry per colour, with
            // consecutive values starting at 1; for example, colour value 3 reads index 2.
            return colorSpriteList[(int)c - 1].sprite;
        }
    }
}
