/*
 * Manages bubbles on the level grid: it attaches a fired ammo bubble, detaches and destroys
 * bubbles, and decides row by row which bubbles keep a render actor and which are shown.
 * UpdateVisibleBubble is the main path. It turns _visibleRect into a window of rows (the whole
 * level in wheel mode), compares that window with the stored top, top-visible and bottom spawn
 * heights, and calls UpdateRows, which walks the grid's row list and calls UpdateBubbleVisibility
 * for each bubble whose state differs. From OnGameStart until a first valid window is applied,
 * those heights hold GameLevel.INVALID_HEIGHT. Bubbles added through AddToRenderList are ticked by
 * TickBubbleFixedUpdate and removed again on detach.
 */
using SolneDex.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    // 负责做泡泡创建，销毁的管理 以及 怎么做精简显示，隐藏。
    public class BubbleManager : BaseGameService
    {
        /// <summary>
        /// Cached in OnFinishSetup; every other method dereferences it, so setup must run first.
        /// </summary>
        GamePlayScene playScene;
        //显示的区域
        Rect _visibleRect;
        //渲染的泡泡节点链表
        LinkedList<BubbleLogicEntity> _attachedBubbleRenderList = new LinkedList<BubbleLogicEntity>();
        //未激活的渲染节点
        [SerializeField]
        Transform _disableBubbleHolderTr;//拖入一位置

        /// <summary>
        /// Raised by UpdateVisibleBubble with the stored top-visible and bottom spawn heights, and
        /// only after UpdateRows succeeds.
        /// </summary>
        public event Action<int, int> OnVisibleRangeChangeEvent;

        #region 变量访问
        /// <summary>
        /// A height of 0 counts as unset; OnGameStart then fills it with the level's play area.
        /// </summary>
        public Rect m_visibleRect { get { return _visibleRect; } set { _visibleRect = value; } }
        /// <summary>
        /// Each node is the bubble's own m_renderListNode, so a bubble can be listed at most once,
        /// and node.List being non-null means it is listed.
        /// </summary>
        public LinkedList<BubbleLogicEntity> m_attachedBubbleRenderList { get { return _attachedBubbleRenderList; } }
        public Transform m_disableBubbleHolderTr { get { return _disableBubbleHolderTr; } }
        //最上可以生成的rows row 是一个离散的概念
        public int m_topSpawnRowHeight { get; protected set; }
        //最上为显示的rows
        public int m_topVisibleSpawnRowHeight { get; protected set; }
        //最低生成的rows
        public int m_bottomSpawnRowHeight { get; protected set; }//绝对位置
        //当前显示区域最上的height
        //这里为了连续性维护 采用连续区间方式，最后和row所在的region进行合并交集 得到显示在的row 
        public int m_curTopVisibleHeight { get; protected set; }
        //当前显示区域最低的height
        public int m_curBottomVisibleHeight { get; protected set; }
        /// <summary>
        /// Raised by each successful detach and each windmill move, and reset to 0 at game start.
        /// </summary>
        public int m_bubbleRemoveID { get; private set; }
        #endregion

        /// <summary>
        /// Subscribes to the game start event, so it has to run before that event is published.
        /// </summary>
        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
            playScene.OnEvent<OnGameStartEvent>().SubscribePost(OnGameStart);
        }

        void OnGameStart(OnGameStartEvent e)
        {
            //测试发现，游戏初始化前，Camera还没发生变化导致 清理格子得出的结果不对
            //至少要在beginGame或者游戏开始后进行一次初始化
            if (_visibleRect.height == 0f)
            {
                // Only an unset rect is replaced; a rect assigned earlier through m_visibleRect is
                // kept.
                _visibleRect = playScene.gameLevel.m_playArea;
            }
            // INVALID_HEIGHT in m_topSpawnRowHeight means there is no previous window, for
            // UpdateRows, UpdateVisibleBubble and FindRandomTopVisibleBubble.
            m_bottomSpawnRowHeight = m_topVisibleSpawnRowHeight = m_topSpawnRowHeight = GameLevel.INVALID_HEIGHT;
            m_bubbleRemoveID = 0;
        }

        internal bool IsGridAttached(HexPoint p)
        {
            return GetAttachedBubble(p) != null;
        }

        internal BubbleRender GetAttachedBubble(HexPoint hp)
        {
            // Null when no item sits at hp; otherwise the actor of the item's bubble logic, which
            // can itself be null.
            BubbleItem itemInfo = playScene.gameLevel.levelData.GetLevelItemInfo(hp);
            if (itemInfo != null)
                return itemInfo.m_bubbleLogic.m_bubbleActor;
            return null;
        }

        public BubbleRender GetAttachedBubble(int x, int y)
        {
            // The x, y pair is converted with GameUtil.OffsetPointToHexPoint before the grid
            // lookup.
            HexPoint hexp = GameUtil.OffsetPointToHexPoint(x, y);
            return GetAttachedBubble(hexp);
        }

        //不可见、泡泡脱落时响应事件
        internal bool DetachBubbleFromLevel(BubbleLogicEntity bubbleLogic)
        {
            // If either check fails, the method logs and returns false, and the render list,
            // counter and event are left untouched.
            if (!bubbleLogic.m_isAttachedToGrid)
            {
                Debug.LogError("cannot detach not attached bubble");
                return false;
            }
            if (!playScene.gameLevel.DetachFromGrid(bubbleLogic.m_bubbleDef.hexPoint))
            {
                Debug.LogError("DetachBubble, fail");
                return false;
            }
            // The render list is updated after the grid detach, and the event is published last,
            // so subscribers see the bubble already off the grid and out of the list.
            bool isInRenderList = bubbleLogic.m_renderListNode.List != null;
            if (isInRenderList)
                RemoveFromRenderList(bubbleLogic);
            m_bubbleRemoveID++;
            playScene.Publish<OnBubbleDetachEvent>(new OnBubbleDetachEvent { bubbleLogic = bubbleLogic });

            return true;
        }

        internal void DestroyBubble(BubbleLogicEntity bubbleLogic, float despawnDelay = 0)
        {
            if (bubbleLogic == null)
            {
                Debug.LogError("DestroyBubble, cannot get itemInfo");
                return;
            }
            // Only attached bubbles go through the grid detach; OnBubbleDestroy and Despawn run in
            // every case after the null check.
            if (bubbleLogic.m_isAttachedToGrid)
            {
                DetachBubbleFromLevel(bubbleLogic);
            }
            bubbleLogic.OnBubbleDestroy();
            bubbleLogic.Despawn(0, despawnDelay);//投射物 延迟
        }

        internal bool AttachPlayerBubbleToGrid(BubbleLogicEntity bubble, HexPoint p, BubbleLogicEntity hitBubble, Vector2 velocity)
        {
            // Three preconditions: the bubble is not listed, the target cell is empty, and the
            // bubble is in the Ammo state. Each failure logs and returns false before any state
            // changes.
            if (bubble.m_renderListNode.List != null)
            {
                Debug.LogError("AttachBubbleToGrid, ListNode is not null");
                return false;
            }
            BubbleItem atPointItemInfo = playScene.gameLevel.levelData.GetLevelItemInfo(p);
            if (atPointItemInfo != null)
            {
                Debug.LogError("AttachCollisionBubbleToGrid, grid is not empty");
                return false;
            }
            if (bubble.m_currectState != BubbleState.Ammo)
            {
                Debug.LogError("only accept ammo");
                return false;
            }
            BubbleItem itemInfo = bubble.m_bubbleDef;
            // Order matters: position, pre-hook, adding to level data, neighbour notification,
            // then post-hook, so the post-hook sees the bubble in the grid with its neighbours
            // already notified.
            bubble.SetGridPosition(p);
            bubble.OnPrePlayerBubbleAttachToGrid(hitBubble);
            playScene.gameLevel.levelData.AddBubbleToLevel(itemInfo, p);
            //通知attach 周围邻二居的小弟 为了算爆炸
            bubble.NotifyNeighbor(false);
            bubble.OnPostPlayerBubbleAttachToGrid(hitBubble);
            //邻居的议会需要更新 请求的语时候就做的请求更新 这里不需要
            if (!IsPointVisible(p))
            {
                bubble.UpdateVisibility(Visibility.Invisible, false);//考虑生成性能消耗
            }
            // Only bubbles with an actor are listed, and never twice.
            if (bubble.m_bubbleActor != null && bubble.m_renderListNode.List == null)
                AddToRenderList(bubble);
            //发布帖子
            playScene.Publish<OnPlayerBubbleAttachedEvent>(new OnPlayerBubbleAttachedEvent
            {
                bubbleAmmo = bubble,
                hitBubble = hitBubble,
                velocity = velocity
            }, true);
            return true;
        }
        //p是否在可见范围内
        internal bool IsPointVisible(HexPoint p)
        {
            //在轮盘中，所有的泡泡都是可见的
            bool isInWheelMode = playScene.gameMode.mode == LevelDefinition.GameMode.WHEEL;
            // Wheel mode shows every point. In other modes only the upper bound is tested, against
            // m_topVisibleSpawnRowHeight.
            if (isInWheelMode)
                return true;
            if (p.Y > m_topVisibleSpawnRowHeight)
                return false;
            return true;
        }

        internal void UpdateBubbleVisibility(BubbleLogicEntity bubbleLogic)
        {
            // Three bands by row Y: [bottom, topVisible] is shown; (topVisible, topSpawn] is
            // hidden but kept spawned; anything else is hidden with shouldRenderSpawned false.
            // Example with bottom 2, topVisible 10 and top 12: Y 11 is kept spawned and hidden,
            // and Y 13 falls in neither band.
            int height = bubbleLogic.m_bubbleDef.hexPoint.Y;
            bool shouldRenderSpawned;
            if (height >= m_bottomSpawnRowHeight && height <= m_topVisibleSpawnRowHeight)
            {
                UpdateBubbleVisibility(bubbleLogic, true, true);
            }
            else if (height >= m_bottomSpawnRowHeight && height <= m_topSpawnRowHeight)
            {
                //stay at least in the spawned area before loaded into visible area
                shouldRenderSpawned = true;
                UpdateBubbleVisibility(bubbleLogic, shouldRenderSpawned, false);
            }
            else
            {
                shouldRenderSpawned = false;
                UpdateBubbleVisibility(bubbleLogic, shouldRenderSpawned, false);
            }
        }

        internal void AddToRenderList(BubbleLogicEntity bubbleLogic)
        {
            BubbleRender render = bubbleLogic.m_bubbleActor;
            // Misuse, meaning no actor or already listed, logs and changes nothing.
            if (render == null || bubbleLogic.m_renderListNode.List != null)
            {
                Debug.LogError("AddToRenderList bug");
                return;
            }
            _attachedBubbleRenderList.AddLast(bubbleLogic.m_renderListNode);
        }
        internal void RemoveFromRenderList(BubbleLogicEntity bubbleLogic)
        {
            // Removal needs both an actor and membership, which mirrors the checks in
            // AddToRenderList.
            BubbleRender render = bubbleLogic.m_bubbleActor;
            if (render == null || bubbleLogic.m_renderListNode.List == null)
            {
                Debug.LogError("RemoveFromRenderList bug");
                return;
            }
            _attachedBubbleRenderList.Remove(bubbleLogic.m_renderListNode);
        }

        public void UpdateBubbleVisibility(BubbleLogicEntity bubbleLogic, bool shouldRenderSpawned, bool shouldVisible)
        {
            // Acts only on a change. Shown to hidden passes !shouldRenderSpawned on, and hidden to
            // shown requests Visible. A bubble marked Visible with no actor counts as hidden here.
            bool isVisible = bubbleLogic.m_visibility == Visibility.Visible && bubbleLogic.m_bubbleActor != null;
            if (isVisible && !shouldVisible)
            {
                //hide 注意下面的数据
                bubbleLogic.UpdateVisibility(Visibility.Invisible, !shouldRenderSpawned);
            }
            else if (!isVisible && shouldVisible)
            {
                bubbleLogic.UpdateVisibility(Visibility.Visible);
            }
        }

        /// <summary>
        /// Both nodes must be non-null; if toNode is never reached, the walk runs to the end of the
        /// list. With isOutOfRange true, every row and bubble is treated as outside both ranges.
        /// </summary>
        internal bool UpdateRows(
            GridListRow<BubbleItem> fromNode, GridListRow<BubbleItem> toNode,
            Dest.Math.AAB2 spawnRange,
            Dest.Math.AAB2 visibleRange,
            bool isOutOfRange)
        {
            // Walks the row list from fromNode down to toNode, inclusive; the next node is taken
            // before the row is processed.
            var rowNode = fromNode.rowNode;
            while (rowNode != null)
            {
                var curRowNode = rowNode;
                if (rowNode.Value == toNode)//当前node更新完退出
                {
                    rowNode = null;
                }
                else
                {
                    rowNode = rowNode.Next;
                }
                GridListRow<BubbleItem> row = curRowNode.Value;
                // Ranges are compared on Y only; x is always 0.
                Vector2 rowPos = new Vector2(0f, row.Y);
                bool rowVisible = !isOutOfRange ? visibleRange.Contains(rowPos) : false;
                bool rowInSpawnRange = !isOutOfRange ? spawnRange.Contains(rowPos) : false;
                // Rows whose cached flags already match the new flags are skipped without visiting
                // their bubbles.
                if (rowVisible == row.IsVisible && rowInSpawnRange == row.IsRenderSpawned)
                    continue;
                for (int idx = row.BufferStart; idx < row.BufferEnd; idx++)
                {
                    BubbleItem itemInfo = row.RowData[idx];
                    if (itemInfo == null)
                        continue;
                    // Each cell is resolved to its head item before the bubble is read.
                    itemInfo = itemInfo.head;//直接访问出现问题 临时修改
                    BubbleLogicEntity bubble = itemInfo.m_bubbleLogic;
                    bool bubbleVisible = rowVisible, bubbleInSpawnRange = rowInSpawnRange;
                    Vector2 heightBounds = bubble.GetHeightBounds();
                    if (!isOutOfRange)
                    {
                        // A bubble that spans several heights is tested by interval overlap, so
                        // partial overlap counts. Example: heights 9..12 against a visible range
                        // 0..10 is visible.
                        if (heightBounds.x != heightBounds.y)
                        {
                            var bubbleBounds = Dest.Math.AAB2.CreateFromTwoPoints(new Vector2(0f, heightBounds.x), new Vector2(0f, heightBounds.y));
                            bubbleVisible = Dest.Math.Intersection.TestAAB2AAB2(ref visibleRange, ref bubbleBounds);
                            bubbleInSpawnRange = Dest.Math.Intersection.TestAAB2AAB2(ref spawnRange, ref bubbleBounds);
                        }
                    }
                    bool hasBubbleActor = bubble.m_bubbleActor != null;
                    bool isVisible = bubble.m_visibility == Visibility.Visible && bubble.m_bubbleActor;
                    // Skipped when the presence of an actor already matches the spawn flag and the
                    // shown state already matches the visible flag.
                    if (bubbleInSpawnRange == hasBubbleActor && bubbleVisible == isVisible)
                        continue;
                    UpdateBubbleVisibility(bubble, bubbleInSpawnRange, bubbleVisible);
                }
                // The cached flags are written after the row is processed; in out-of-range mode
                // both become false.
                row.IsVisible = rowVisible;
                row.IsRenderSpawned = rowInSpawnRange;
            }
            return true;
        }

        //返回能够生成的范围
        public bool UpdateRows(int newTopVisibleRow, int newBottomRow, int newTopRow, bool isOutOfRange)
        {
            // Applies a new window, where spawn covers newBottomRow..newTopRow and visible covers
            // newBottomRow..newTopVisibleRow. Returns false when nothing is applied, for example
            // on out-of-range input with no earlier window. Example: an old window 5..15 and a new
            // one 8..18 overlap, so one walk from 18 down to 5 turns rows 5..7 off and rows 16..18
            // on.
            bool hasPreviousRange = m_topSpawnRowHeight != GameLevel.INVALID_HEIGHT;
            if (!hasPreviousRange)
            {
                if (isOutOfRange) return false;//略过无效范围
            }
            GridList<BubbleItem> bubbleList = playScene.gameLevel.levelData.gridList;
            Dest.Math.AAB2 spawnRange, visibleRange;
            // Spans the grid's first and last row heights, and is used to clip the old window to
            // rows that still exist.
            Dest.Math.AAB2 aabbAll = Dest.Math.AAB2.CreateFromTwoPoints(
                new Vector2(0, bubbleList.FirstRowHeight),
                new Vector2(0, bubbleList.LastRowHeight));//返回实际包含row aab 也就是迭代可能是从firstRow开始的。注意大小逻辑
            //至少当前的level，row 实际的范围，可认为其值 经过计算就是连续的
            if (!isOutOfRange)
            {
                spawnRange = Dest.Math.AAB2.CreateFromTwoPoints(new Vector2(0, newTopRow), new Vector2(0, newBottomRow));
                visibleRange = Dest.Math.AAB2.CreateFromTwoPoints(new Vector2(0, newTopVisibleRow), new Vector2(0, newBottomRow));
            }
            else
            {
                // Both ranges are left default because the out-of-range walk ignores them.
                spawnRange = visibleRange = new Dest.Math.AAB2();
            }
            Dest.Math.AAB2 newSpawnRange = new Dest.Math.AAB2();
            if (hasPreviousRange)
            {
                Dest.Math.AAB2 oldSpawnRange = Dest.Math.AAB2.CreateFromTwoPoints(
                    new Vector2(0, m_topSpawnRowHeight), new Vector2(0, m_bottomSpawnRowHeight));
                //求交集 实际合法有效的range
                if (!Dest.Math.Intersection.FindAAB2AAB2(ref oldSpawnRange, ref aabbAll, out newSpawnRange))
                {
                    hasPreviousRange = false;
                }
            }
            if (!hasPreviousRange)
            {
                if (isOutOfRange) return false;
            }
            if (isOutOfRange)
            {
                //清除生成的点部数据 (level可能降级)
                var fromRowNode = bubbleList.GetRowAt((int)newSpawnRange.Max.y);
                var toRowNode = bubbleList.GetRowAt((int)newSpawnRange.Min.y);
                UpdateRows(fromRowNode, toRowNode,
                    newSpawnRange, newSpawnRange, true);
                m_topSpawnRowHeight = m_topVisibleSpawnRowHeight = m_bottomSpawnRowHeight = GameLevel.INVALID_HEIGHT;
            }
            else if (!hasPreviousRange)
            {
                GridListRow<BubbleItem> fromRowNode = bubbleList.GetRowAt(newTopRow);
                GridListRow<BubbleItem> toRowNode = bubbleList.GetRowAt(newBottomRow);//toRowNode 最低生成的节点
                // Both end rows must exist; otherwise the method logs, returns false and leaves
                // the heights INVALID.
                if (fromRowNode == null || toRowNode == null)
                {
                    Debug.LogError("Bug0");
                    return false;
                }
                m_topSpawnRowHeight = newTopRow;
                m_bottomSpawnRowHeight = newBottomRow;
                m_topVisibleSpawnRowHeight = newTopVisibleRow;
                UpdateRows(fromRowNode, toRowNode,
                    spawnRange, visibleRange, false); //由顶向底层进行遍历
            }
            else
            {
                Dest.Math.AAB2 intersectionRange;
                // With no overlap, the old window is first walked in out-of-range mode, which
                // clears it, and then the new window is walked normally.
                if (!Dest.Math.Intersection.FindAAB2AAB2(ref spawnRange, ref newSpawnRange, out intersectionRange))
                {
                    //update pre range，不存在交集
                    var fromRowNode = bubbleList.GetRowAt((int)newSpawnRange.Max.y);
                    var toRowNode = bubbleList.GetRowAt((int)newSpawnRange.Min.y);
                    UpdateRows(fromRowNode, toRowNode,
                        spawnRange, visibleRange, true);
                    //update new range
                    fromRowNode = bubbleList.GetRowAt(newTopRow);
                    toRowNode = bubbleList.GetRowAt(newBottomRow);
                    if (fromRowNode == null || toRowNode == null)
                    {
                        Debug.LogError("Bug1");
                        return false;
                    }
                    UpdateRows(fromRowNode, toRowNode,
                        spawnRange, visibleRange, false);
                }
                else
                {
                    // With overlap, a single walk over the union lets the new ranges switch off
                    // rows that are leaving and switch on rows that are entering.
                    Dest.Math.AAB2 unionRange = spawnRange;
                    unionRange.Include(ref newSpawnRange);
                    var fromRowNode = bubbleList.GetRowAt((int)unionRange.Max.y);
                    var toRowNode = bubbleList.GetRowAt((int)unionRange.Min.y);
                    UpdateRows(fromRowNode, toRowNode,
                        spawnRange, visibleRange, false);
                }
                m_topSpawnRowHeight = newTopRow;
                m_bottomSpawnRowHeight = newBottomRow;
                m_topVisibleSpawnRowHeight = newTopVisibleRow;
            }
            return true;
        }

        internal bool IsActive(BubbleItem itemInfo)
        {
            // Needs a spawned actor whose GameObject is itself active; itemInfo must be non-null.
            return IsSpawned(itemInfo) && itemInfo.m_bubbleLogic.m_bubbleActor.gameObject.activeSelf == true;
        }

        internal bool IsSpawned(BubbleItem itemInfo)
        {
            return itemInfo.m_bubbleLogic.m_bubbleActor != null;
        }

        void OnDrawGizmos()
        {
            // Draws only while the game runs: lines at the top and bottom of the play area,
            // shifted by the manager's local y.
            if (playScene == null || !playScene.IsGameRunning) return;
            var gameLevel = playScene.gameLevel;
            Rect rect = new Rect(gameLevel.m_playArea);
            rect.y -= this.transform.localPosition.y;
            float yMax = rect.yMax;//top
            float yMin = rect.yMin;//bottom

            Gizmos.DrawLine(new Vector3(-10f, yMax, 2), new Vector3(10f, yMax, 2));
            Gizmos.DrawLine(new Vector3(-10f, yMin, 3), new Vector3(10f, yMin, 2));
        }

        //返回窗口可见区域，该区域扩大2行
        public void GetVisibleRegion(out int topHeight, out int bottomHeight)
        {
            GameLevel gameLevel = playScene.gameLevel;
            // The top is sampled one cellRadius above the rect before conversion to a hex row.
            // Example: with yMax 10 and radius 0.5, the sample is taken at y 10.5.
            Rect rect = _visibleRect;
            //扩大2行显示像素范围 向上 考虑到同时切换2个邻居 取1倍
            var topV = new Vector3(0f, rect.yMax + gameLevel.cellRadius, 0f);//distance为1 就取到此行
            var bottomV = new Vector3(0f, rect.yMin, 0f);
            HexPoint tp = gameLevel.WorldPositionToCubic(topV);
            HexPoint bp = gameLevel.WorldPositionToCubic(bottomV);
            topHeight = tp.Y;
            bottomHeight = bp.Y;
        }
        //更新RowNode记录高度
        private void UpdateVisibleRegion()
        {
            int topHeight, bottomHeight;
            GetVisibleRegion(out topHeight, out bottomHeight);
            m_curTopVisibleHeight = topHeight;
            m_curBottomVisibleHeight = bottomHeight;
        }

        //可见区域内的需要的泡泡位置
        public bool GetTargetVisibleRegion(out int outTopVisibleRow, out int outBottomRow, out int outTopRow)
        {
            // All three outputs stay INVALID when false is returned, either because there are no
            // rows or because the camera band misses the level's rows.
            outTopVisibleRow = outBottomRow = outTopRow = GameLevel.INVALID_HEIGHT;
            UpdateVisibleRegion();

            LevelData levelData = playScene.gameLevel.levelData;
            if (levelData.gridList.RowCount == 0) return false;

            var visibleBounds = Dest.Math.AAB2.CreateFromTwoPoints(new Vector2(0, m_curTopVisibleHeight), new Vector2(0, m_curBottomVisibleHeight));
            int rowMaxHeight = levelData.topRowHeight;
            int rowMinHeight = levelData.bottomRowHeight;
            var rowBounds = Dest.Math.AAB2.CreateFromTwoPoints(new Vector2(0, rowMaxHeight), new Vector2(0, rowMinHeight));
            Dest.Math.AAB2 rangeBound = new Dest.Math.AAB2();
            // Clipping the camera's row band to the level's top and bottom rows gives the rows
            // that actually exist.
            bool hasRow = Dest.Math.Intersection.FindAAB2AAB2(ref visibleBounds, ref rowBounds, out rangeBound);//找出合理的可视范围，因为可能当前是连续的

            if (!hasRow) return false;
            outTopVisibleRow = (int)rangeBound.Max.y;
            outBottomRow = (int)rangeBound.Min.y;
            outTopRow = Mathf.Clamp(outTopVisibleRow, outTopVisibleRow, rowMaxHeight);
            return true;
        }

        //给SubSequence 也需要调用 
        internal void UpdateVisibleBubble()//动态重新精简检测 Camera更新时触发
        {
            DebugUtils.Log("start spawn bubble");

            GameMode gameMode = playScene.gameMode;
            bool wheelMode = gameMode.mode == LevelDefinition.GameMode.WHEEL;//假如是turnret轮盘模式，则全部显示
            // Does nothing while the level has no height.
            if (playScene.gameLevel.levelData.height == 0) return;//没有level数据
            int outTopVisibleRow, outBottomRow, outTopRow;
            //小于23high，除去壁面要求的10行，为考虑大炮，至少要显示差不多9+2行
            bool shouldAdjust = false;
            // Wheel mode spans the whole level and never counts as out of range.
            if (wheelMode)
            {
                outTopVisibleRow = playScene.gameLevel.levelData.topRowHeight;
                outBottomRow = playScene.gameLevel.levelData.bottomRowHeight;
                outTopRow = outTopVisibleRow;//轮盘模式全部存在
            }
            else
            {
                // When no region is found, isOutOfRange is true, which clears the current window.
                shouldAdjust = !GetTargetVisibleRegion(out outTopVisibleRow, out outBottomRow, out outTopRow);
            }
            //当前正好处在合理的更新范围
            if (m_topSpawnRowHeight != GameLevel.INVALID_HEIGHT
                && m_topVisibleSpawnRowHeight == outTopVisibleRow
                 && m_bottomSpawnRowHeight == outBottomRow
                  && m_topSpawnRowHeight == outTopRow) return;
            // The event carries the stored heights, which are INVALID after an out-of-range clear.
            if (UpdateRows(outTopVisibleRow, outBottomRow, outTopRow, shouldAdjust)
                && OnVisibleRangeChangeEvent != null)
            {
                OnVisibleRangeChangeEvent(m_topVisibleSpawnRowHeight, m_bottomSpawnRowHeight);
            }
        }
        public BubbleRender FindRandomTopVisibleBubble()//粘粘弹
        {
            // Walks down from the top visible row to the end of the row list and returns the first
            // attached, visible bubble that has an actor; returns null when there is no window or
            // no match.
            if (m_topSpawnRowHeight == GameLevel.INVALID_HEIGHT)
                return null;
            GridListRow<BubbleItem> fromRowNode = playScene.gameLevel.levelData.gridList.GetRowAt(m_topVisibleSpawnRowHeight);
            if (fromRowNode == null) return null;
            var curRowNode = fromRowNode.rowNode;
            while (curRowNode != null)
            {
                var iterRow = curRowNode.Value;//因为存在空行，这里需要从可见区域的第一行开始获得可见泡泡
                curRowNode = curRowNode.Next;
                for (int idx = iterRow.BufferStart; idx < iterRow.BufferEnd; idx++)
                {
                    BubbleItem itemInfo = iterRow.RowData[idx];
                    if (itemInfo == null) continue;
                    if (!itemInfo.m_bubbleLogic.IsAttachedAndVisible) continue;

                    BubbleRender curBubble = itemInfo.m_bubbleLogic.m_bubbleActor;
                    if (curBubble == null) continue;
                    return curBubble;
                }
            }
            return null;
        }

        public BubbleRender GetFirstBubbleByType(BubbleType.Type type)
        {
            // Scans the render list in insertion order and returns the first matching bubble's
            // actor, or null.
            var nextNode = _attachedBubbleRenderList.First;
            while (nextNode != null)
            {
                var curNode = nextNode;
                nextNode = nextNode.Next;
                BubbleLogicEntity bubbleLogic = curNode.Value;
                if (bubbleLogic.m_bubbleType == type)
                    return bubbleLogic.m_bubbleActor;
            }
            return null;
        }

        public virtual void OnWindmillFinishMove()
        {
            m_bubbleRemoveID++;
        }

        public void TickBubbleFixedUpdate(float dt)
        {
            // The next node is saved before the tick, so a tick that removes the current node does
            // not break the walk. Each listed bubble had an actor when it was added.
            var nextNode = _attachedBubbleRenderList.First;
            while (nextNode != null)
            {
                var curNode = nextNode;
                nextNode = nextNode.Next;
                BubbleLogicEntity bubbleLogic = curNode.Value;
                bubbleLogic.m_bubbleActor.Tick(dt);
            }
        }
    }
}
