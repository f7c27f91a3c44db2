/*
 * Abstract base for a level goal that runs as a game service on the event dispatcher. Subclasses
 * report completion through OnTargetAcquired, which sets the acquired flag and publishes
 * OnGameTargetComplete. While the flag stays set, further calls return early, so the event goes
 * out once.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    [DisallowMultipleComponent]
    public abstract class GamePlayTarget : BaseGameService
    {
        public enum TargetType
        {
            SaveGhost,
            DestroyDevil,
            SaveAnim,
            Collection,
        }

        protected GamePlayScene playScene;
        protected GameMode gameMode;
        public abstract TargetType type { get; }
        protected bool _targetAquired { get; set; } = false;
        /// <summary>
        /// Derived targets may override this to decide completion themselves; the guard in
        /// OnTargetAcquired reads this property, not the field.
        /// </summary>
        public virtual bool isTargetAcquired => this._targetAquired;
        public override void OnFinishSetup()
        {
            // Subscribed during setup so that subclasses can react to level reloads by overriding
            // OnLevelReloaded.
            this.OnEvent<OnLevelReloadEvent>().Subscribe(OnLevelReloaded);
            base.OnFinishSetup();
        }

        internal virtual void OnLevelReloaded(OnLevelReloadEvent e)
        {
        }

        // 初始化目标倒计数
        public virtual void SetupTarget()
        {
        }

        // 结算
        protected void OnTargetAcquired()
        {
            if (this.isTargetAcquired) return;
            this._targetAquired = true;
            this.Publish(new OnGameTargetComplete() { target = this }, false, false);
        }

        public virtual void OnDropToTarget()
        {
        }

        internal override void Init(EventDispatcher e)
        {
            base.Init(e);
            this.playScene = GamePlayScene.Instance;
        }
    }
}
