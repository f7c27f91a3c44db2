/*
 * Flies a collected diamond from its board position to the UI target. Init must be called after
 * spawning, because OnSpawn clears both references. DoCollection starts a two-second curved path
 * and a shrink at the same time, and when the sequence ends the target is notified and the entity
 * despawns.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class CollectionEntity : EntityBase
    {
        GamePlayScene gamePlay;
        CollectionGameTarget gameTarget;

        internal HexPoint hexPoint { get; set; }

        public override EntityType.Type entityType
        {
            get
            {
                return EntityType.Type.CollectionDiamond;
            }
        }

        public void Init(CollectionGameTarget target, GamePlayScene gamePlay)
        {
            gameTarget = target;
            this.gamePlay = gamePlay;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            gamePlay = null;
            gameTarget = null;
            
        }

        public void DoCollection()
        {
            var pos = gamePlay.playSceneUI.uiTarget.GetTargetPosition();
            var sourcePos = this.transform.position;
            sourcePos.z = pos.z; // 设为一个平面上的,方便比较
            float scale = 2f;
            this.transform.position = sourcePos;

            this.transform.localScale = new Vector3(scale, scale, 1);

            // The path dips through a middle point four cell radii below the start, halfway
            // across. For example, a start at (0, 0), a target at (4, 6) and a cell radius of 0.5
            // give (2, -2).
            var downPos = sourcePos;
            downPos.y -= gamePlay.gameLevel.cellRadius * 2 * 2;
            downPos.x = ((pos.x - sourcePos.x) / 2) + sourcePos.x;

            float moveTimeLength = 2;
            var pathTween = this.transform.DOPath(new Vector3[] { sourcePos, downPos, pos }, moveTimeLength, PathType.CatmullRom).SetEase(Ease.OutSine);
            var scaleTween = this.transform.DOScale(gameTarget.TargetDefaultScale, moveTimeLength);

            var seq = DOTween.Sequence();
            // Joining runs the scale tween together with the path, from scale 2 down to the
            // target's default, and the callback fires once both have finished.
            seq.Append(pathTween).Join(scaleTween).OnComplete(onPathComplete);
        }

        void onPathComplete()
        {
            // The target is told first, and then the entity returns to its pool.
            gameTarget.OnDropToTarget();

            this.Despawn();
        }

    }
}
