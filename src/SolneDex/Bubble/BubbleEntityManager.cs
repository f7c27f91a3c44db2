/*
 * Loads the BubbleEntityData asset for each bubble type during pre-setup and answers per-type
 * lookups and rule checks. LoadEntity walks every value below MAX_BUBBLE_TYPE. It skips values not
 * defined in the enum, types with no name and assets that fail to load, so those slots remain
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble
{
    [DisallowMultipleComponent]
    public class BubbleEntityManager : SystemService
    {
        private BubbleEntityData[] EntityList;

        public override int InitPriority
        {
            get
            {
                return -2000;
            }
        }

        public BubbleEntityData GetEntityByBubbleType(BubbleType.Type bubbleType)
        {
            int index = (int)bubbleType;            
            // Returns null for a type whose asset was not loaded; a value outside the array's
            // range throws.
            BubbleEntityData entity = EntityList[index];
            return entity;
        }

        public override IEnumerator PreSetupAsync()
        {
            yield return StartCoroutine(LoadEntity());
            OnFinishPreSetup();
            yield break;
        }

        public bool CanbeAbsorbByBlackhole(BubbleType.Type type)
        {
            // Only LavaBubble is refused; every other type can be absorbed, including values not
            // named in the enum.
            switch (type)
            {
                case BubbleType.Type.LavaBubble:
                    return false;
            }
            return true;
        }
        public bool CanbeLava(BubbleType.Type type)
        {
            // Group types are checked first, then five single types are excluded. Every other type
            // may turn into lava.
            if (BubbleType.IsGroup(type))
                return false;
            switch (type)
            {
                case BubbleType.Type.SmallBombBubble:
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.Award3Bubble:
                case BubbleType.Type.LightBubble:
                case BubbleType.Type.LavaBubble:
                    return false;
            }
            return true;
        }
        private IEnumerator LoadEntity()
        {
            EntityList = new BubbleEntityData[BubbleType.MAX_BUBBLE_TYPE];

            for (int index = 0; index < BubbleType.MAX_BUBBLE_TYPE; index++)
            {
                //Entity doesn't exist if type isn't defined
                bool isDefine = Enum.IsDefined(typeof(BubbleType.Type), index);
                if (!isDefine)
                    continue;

                BubbleType.Type bubbleType = (BubbleType.Type)index;
                string bubbleName = BubbleType.TypeToName(bubbleType);
                if (bubbleName == null)
                    continue;

                // A type named X loads the asset at the Resources path "Entity/X".
                string name = string.Format("Entity/{0}", bubbleName);

                //Load entity of existing skin
                BubbleEntityData entity = Resources.Load<BubbleEntityData>(name);
                if (entity == null)
                    continue;

                EntityList[index] = entity;
                // Yields one frame after each loaded asset, so loading spreads over frames.
                // PreSetupAsync waits for it to finish before calling OnFinishPreSetup.
                yield return null;
            }
        }
    }
}
