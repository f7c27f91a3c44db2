/*
 * Runs a variant of the award effect that first pops a "10" sprite near the top of the play area
 * and then runs the base coin flight from that point. It spawns its own dim layer and clears
 * m_enableDim so the base sequence does not add a second one.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    public class Award10BubbleVisualEffect : AwardBubbleVisualEffect
    {


        [SerializeField]
        private SpriteRenderer _spriteRender_10;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.VisualEffect_Award10; }
        }


        protected override IEnumerator Do()
        {
            GamePlayScene playScene = GamePlayScene.Instance;

            var dimLayer = playScene.prefabFactory.SpawnEntity<AlphaPlane>(EntityType.Type.AlphaPlane);
            dimLayer.transform.SetParent(playScene.objectRoot.transform);
            dimLayer.PlayAnim(1);            
            // The base Do spawns a dim layer only when m_enableDim is true, so clearing it here
            // leaves exactly one.
            m_enableDim = false;

            _spriteRender_10.enabled = false;
            yield return new WaitForSeconds(0.2f);
            
            _spriteRender_10.enabled = true;

            // The spawn point is x = 0, two units below the play area's top edge; the base coin
            // flight also starts from m_spawnPosition.
            var top = playScene.gameLevel.m_playArea.yMax - 2;

            m_spawnPosition = new Vector2(0, top);
            transform.position = new Vector3 (m_spawnPosition.x, m_spawnPosition.y, - 3.2f);
            
            _spriteRender_10.transform.localScale = new Vector2(0.5f, 0.5f);

            var tween1 = _spriteRender_10.transform.DOScale(1.4f, 1);
            var tween2 = _spriteRender_10.transform.DOScale(0f, 0.5f)
                .SetEase(Ease.InSine);

            // The sprite scales from 0.5 to 1.4 over 1 second, holds for 0.5 seconds, then shrinks
            // to 0 over 0.5 seconds with InSine easing, 2 seconds in total.
            Sequence sequence = DOTween.Sequence().Append(tween1)
                .AppendInterval(0.5f)
                .Append(tween2);

            // Waiting 1 second lets the grow phase finish, so the coins start while the sprite is
            // still holding at full size.
            yield return new WaitForSeconds(1f);            
            yield return StartCoroutine(base.Do());
        }
        
	}

}
