/*
 * Plays the assimilate skill effect. It dims the background and places three skill-effect
 * animations in the bubble grid at rows m_fromTopRow, m_fromTopRow-1 and m_fromTopRow-2. It also
 * adds two skill sounds that slide apart sideways from the second band. Do never yields before its
 * final yield break, so everything is spawned, OnComplete fires and Despawn is requested in the
 * same frame that TriggerEffect is called.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

using SolneDex.Bubble;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play
{
    public class AssimilateVisualEffect : BubbleVisualEffect
    {

        /// <summary>
        /// Passed as the second coordinate of a HexPoint to find the top band; the next two bands
        /// use this value minus 1 and minus 2.
        /// </summary>
        public int m_fromTopRow;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Assimilate; }
        }

        public override void  TriggerEffect()
        {
            StartCoroutine(Do());
        }

	    IEnumerator Do()
	    {
            var playScene = GamePlayScene.Instance;
  
            var dimLayer = playScene.prefabFactory.SpawnEntity<AlphaPlane>(EntityType.Type.AlphaPlane);
            dimLayer.transform.SetParent(playScene.objectRoot.transform);
            dimLayer.PlayAnim(1);

            var entityFactory = BubbleEntityFactory.Instance;

            var effect = entityFactory.SpawnEntity<AssimilateSkillEffectEntity>(EntityType.Type.AssimilateSkillEffect);
            {
                // Only the y of the converted grid position is kept; x is set to 0, so each band
                // is centered horizontally in the bubbles object.
                Vector2 topPos = playScene.gameLevel.CubicToBubblesObjectPosition(new HexPoint( 0, m_fromTopRow));
                effect.transform.SetParent(playScene.levelTransform.bubblesObjectTr, false);
                effect.transform.localPosition = new Vector3(0, topPos.y, -3.1f);
            }
            effect.PlayAnimation();

            effect = entityFactory.SpawnEntity<AssimilateSkillEffectEntity>(EntityType.Type.AssimilateSkillEffect);
            {
                Vector2 topPos = playScene.gameLevel.CubicToBubblesObjectPosition(new HexPoint(0, m_fromTopRow-1));
                effect.transform.SetParent(playScene.levelTransform.bubblesObjectTr, false);
                effect.transform.localPosition = new Vector3(0, topPos.y, -3.1f);
            }
            effect.PlayAnimation();
	
            // Both sounds start at the second band's world position, which is the effect
            // variable's value at this point. They then tween their local x to -5 and +5 over 0.5
            // seconds in objectRoot's space, spreading the sound to both sides.
            var soundLeft = entityFactory.SpawnEntity<SfxSoundEntity>(EntityType.Type.SfxSound);
	        soundLeft.transform.SetParent(playScene.objectRoot.transform, false);
            soundLeft.transform.position = effect.transform.position;
            soundLeft.transform.DOLocalMoveX(-5f, 0.5f);
            soundLeft.Play(SfxSoundType.Sfx_Skill_Assimilate);

            var soundRight = entityFactory.SpawnEntity<SfxSoundEntity>(EntityType.Type.SfxSound);
            soundRight.transform.SetParent(playScene.objectRoot.transform, false);
            soundRight.transform.position = effect.transform.position;
            soundRight.transform.DOLocalMoveX(5f, 0.5f);
            soundRight.Play(SfxSoundType.Sfx_Skill_Assimilate);


            effect = entityFactory.SpawnEntity<AssimilateSkillEffectEntity>(EntityType.Type.AssimilateSkillEffect);
            {
                // The third band is placed the same way as the first two, one row below the
                // second.
                float topPos = playScene.gameLevel.CubicToBubblesObjectPosition(new HexPoint(0, m_fromTopRow - 2)).y;
                effect.transform.SetParent(playScene.levelTransform.bubblesObjectTr, false);
                effect.transform.localPosition = new Vector3(0, topPos, -3.1f);
            }
            effect.PlayAnimation();


            // This runs in the same frame the animations are started, because nothing above waits
            // on them.
            OnComplete();
            Despawn(0, 1f);

            yield break;
	    }
    }

}
