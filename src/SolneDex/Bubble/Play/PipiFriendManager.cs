/*
 * Manages an optional helper character whose special skill the player can fire once super mode is
 * reached. At setup it loads the helper prefab for the current game mode and places it under a
 * named anchor child. It does this only if the mode has a helper, the level index has reached the
 * helper's unlock level, and the helper is unlocked. Event handlers are subscribed only when a
 * helper object was created. A super-mode event shows the halo and touch target. A click while the
 * game is playing then runs the helper's skill by name. Each skill queues a level-modify action
 * and, on success, hides the halo and plays the happy animation.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class PipiFriendManager : BaseGameService
    {
        [SerializeField]
        private int _triggerOnFailCount = 6;
        private PipiHelperEntity _helperEntity;
        private GamePlayScene _playScene;
        [SerializeField]
        private ParticleSystem _haloParticle;
        [SerializeField]
        private GameObject _touchGameobject;

        public override void OnFinishSetup()
        {
            this._playScene = GamePlayScene.Instance;
            _touchGameobject.SetActive(false);

            this.SetupHelper(PlaySceneSettings.Instance.levelDefinition.episodeIndex);


            // Without a helper, no handlers are attached, so the halo and touch target stay hidden
            // for the whole game.
            if (this._helperEntity != null)
            {
                this.OnEvent<OnGameStartEvent>().Subscribe(this.OnGameStart);
                this.OnEvent<OnSuperModeEvent>().Subscribe(this.OnSuperMode);
            }
            base.OnFinishSetup();
        }

        private void OnGameStart(OnGameStartEvent e)
        {
            this._haloParticle.gameObject.SetActive(false);
            this._touchGameobject.SetActive(false);
        }

        private void SetupHelper(int index)
        {
            var pipiFriend = PipiFriendHelper.GetFromGameMode(this._playScene.gameMode.mode);
            if(pipiFriend == PipiFriendType.None)
            {
                return;
            }
            var resourceManager = SingletonMonoBehavior<ResourceManager>.Instance;
            var friendInfo= resourceManager.getUnlockAnimalFriendInfo().GetFriendInfoByName(pipiFriend);
            // Skips the helper while the current level index is below the friend's levelName
            // value.
            if (PlaySceneSettings.Instance.levelIndex < friendInfo.levelName)
            {
                return;
            }
            if(!PipiFriendHelper.IsUnLock(pipiFriend))
            {
                return;
            }

            // The prefab path is built from the enum name, for example "GamePlay/Character/Allen".
            var go = Resources.Load<GameObject>("GamePlay/Character/" + pipiFriend.ToString());
            if (go == null)
            {
                Debug.LogError("load helper fail " + pipiFriend);
                return;
            }

            var helperGo = GameObject.Instantiate<GameObject>(go);

            // Assigned before the anchor lookup, so a missing anchor still leaves a helper in
            // place, and its event subscriptions follow.
            this._helperEntity = helperGo.GetComponent<PipiHelperEntity>();

            // The anchor is a child named after the helper plus "Pos", for example "AllenPos".
            var tmTrans = this.transform.FindChild(this._helperEntity.m_helperName.ToString() + "Pos");
            if (tmTrans == null)
            {
                Debug.LogError("no position found");
                return;
            }

            // Parenting with worldPositionStays false, followed by a zero local position, puts the
            // helper exactly at its anchor.
            this._helperEntity.transform.SetParent(tmTrans.transform, false);
            this._helperEntity.transform.localPosition = Vector3.zero;
        }

        private void OnSuperMode(OnSuperModeEvent e)
        {
            // Ignores events that turn super mode off, and repeated events while the halo is
            // already shown. The halo stays until a skill succeeds or a new game starts.
            if(e.IsSuper == false || this._haloParticle.gameObject.activeSelf)
            {
                return;
            }

            this._haloParticle.gameObject.SetActive(true);
            this._touchGameobject.SetActive(true);
        }

        public void PlayHappyaAnim()
        {
            if(this._helperEntity != null)
            {
                this._helperEntity.PlayHappy();
            }
        }

        public void OnPointerClick()
        {
            if (this._playScene.IsGameRunning && this._playScene.gameMode.m_curGameState == GameState.Playing)
            {
                // On failure the halo and touch target stay visible, so the player can try again
                // later.
                var suc = this.DoHelperSkill();
                if (suc)
                {
                    this._touchGameobject.SetActive(false);
                    this._haloParticle.gameObject.SetActive(false);
                    this._helperEntity.PlayHappy();
                }
            }
        }

        /// <summary>
        /// Needs a regular bubble in the first ammo slot and a non-empty grid. It queues an action
        /// that takes the ammo bubble's color with maxRowCount 3, then starts the visual from
        /// LastRowHeight + 2, for example row 12 when the last row is 10.
        /// </summary>
        private bool DoAssimilateAbility()
        {
            var ammoSlot = this._playScene.bubbleShooter.GetBubbleAmmoSlot(BubbleSlotName.First);
            if(ammoSlot.m_bubble == null)
            {
                return false;
            }
            if(ammoSlot.m_bubble.m_bubbleType != BubbleType.Type.RegularBubble)
            {
                return false;
            }
            if(this._playScene.gameLevel.levelData.gridList.RowCount == 0)
            {
                return false;
            }
            var lastRow = this._playScene.gameLevel.levelData.gridList.LastRowHeight;
            var color = ammoSlot.m_bubble.m_bubbleColor;

            var action = LMAssimilateAction.Create();
            action.maxRowCount = 3;
            action.m_targetColor = color;
            this._playScene.levelModifyManager.PerformAction(action);

            var visual = this._playScene.prefabFactory.SpawnEntity<AssimilateVisualEffect>(EntityType.Type.VisualEffect_Assimilate);
            visual.m_fromTopRow = lastRow + 2;
            visual.TriggerEffect();

            return true;
        }

        /// <summary>
        /// Looks only at the grid's last row, within its BufferStart to BufferEnd range. It skips
        /// empty, dead and non-head entries, and types that CanbeLava rejects, then burns one
        /// random candidate.
        /// </summary>
        private bool DoBurnAbility()
        {
            var levelData = this._playScene.gameLevel.levelData;
            if(levelData.gridList.RowCount == 0)
            {
                return false;
            }

            var candidate = ListPool<BubbleLogicEntity>.Get();
            try
            {
                var entityManager = SingletonMonoBehavior<BubbleEntityManager>.Instance;
                var list = levelData.gridList.LastRow;
                for (int i = list.BufferStart; i < list.BufferEnd; i++)
                {
                    var item = list.RowData[i];
                    if(item == null)
                    {
                        continue;
                    }
                    if(item.m_bubbleLogic.m_isAlive == false)
                    {
                        continue;
                    }
                    if(item.IsHead == false)
                    {
                        continue;
                    }
                    if(entityManager.CanbeLava(item.m_bubbleLogic.m_bubbleType) == false)
                    {
                        continue;
                    }
                    candidate.Add(item.m_bubbleLogic);
                }
                if(candidate.Count == 0)
                {
                    return false;
                }
                var target = candidate[UnityEngine.Random.Range(0, candidate.Count)];
                // Unity's integer Random.Range excludes its upper bound, so the second argument is
                // 5 to 8.
                var action = LMBurnAction.Create(target, UnityEngine.Random.Range(5, 9));
                this._playScene.levelModifyManager.PerformAction(action);
                return true;
            }
            finally
            {
                candidate.Clear();
                ListPool<BubbleLogicEntity>.Release(candidate);
            }
        }

        /// <summary>
        /// Unlike the burn skill, scans every attached bubble, not just the last row, though it
        /// uses the same CanbeLava filter to choose candidates.
        /// </summary>
        private bool DoIceAbility()
        {
            var levelData = this._playScene.gameLevel.levelData;
            if (levelData.gridList.RowCount == 0)
            {
                return false;
            }

            var candidate = ListPool<BubbleLogicEntity>.Get();
            try
            {
                var entityManager = SingletonMonoBehavior<BubbleEntityManager>.Instance;
            
                var renderList = this._playScene.bubbleMananger.m_attachedBubbleRenderList;
                var it = renderList.First;
                while (it != null)
                {
                    var node = it;
                    it = it.Next;
                    var bubble = node.Value;
                    if (!bubble.m_isAlive)
                    {
                        continue;
                    }
                    if (bubble.m_bubbleDef.IsHead == false)
                    {
                        continue;
                    }
                    if (entityManager.CanbeLava(bubble.m_bubbleType) == false)
                    {
                        continue;
                    }
                    candidate.Add(bubble);
                }
                if (candidate.Count == 0)
                {
                    return false;
                }
                var target = candidate[UnityEngine.Random.Range(0, candidate.Count)];
                var action = LMIceAction.Create(target, UnityEngine.Random.Range(5,9));
                this._playScene.levelModifyManager.PerformAction(action);
                return true;
            }
            finally
            {
                candidate.Clear();
                ListPool<BubbleLogicEntity>.Release(candidate);
            }
        }
        
        private bool DoRemoveColorAbility()
        {
            // The color comes from the shooter's random type-color source, so this skill always
            // reports success.
            var color = this._playScene.bubbleShooter.m_typeColorRandom.NextItem().color;

            var action = LMRemoveColorAction.Create(color);
            this._playScene.levelModifyManager.PerformAction(action);
            return true;

        }

        private bool DoHelperSkill()
        {
            switch (this._helperEntity.m_helperName)
            {
                case PipiFriendType.Allen:
                    return this.DoAssimilateAbility();
                case PipiFriendType.Leno:
                    return this.DoBurnAbility();
                case PipiFriendType.Poppy:
                    return this.DoIceAbility();
                case PipiFriendType.Joey:
                    return this.DoRemoveColorAbility();
            }

            // A helper name with no case here counts as success, so the halo is cleared without
            // any action.
            return true;
        }
        
    }
}
