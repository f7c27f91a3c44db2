/*
 * Runs searches over the hex grid of the level: same-color match groups, bubbles cut off from the
 * top or from registered anchor points (which are made to hang), the distinct neighbours of a
 * possibly multi-cell bubble, empty cells next to attached bubbles, and a random chain of bubbles
 * that can turn to lava. Visited cells are recognised by stamping a per-search counter into each
 * BubbleItem rather than by clearing marks, so every search first increments its counter. Stacks,
 * lists and a set are allocated once and reused, which means two searches sharing one container
 * must not run nested. Start caches the play scene and subscribes OnGameStart, which resets the
 * counters and containers; no search may run before Start.
 */
using Dest.Math;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{

    public class BubbleFinder : MonoBehaviour
    {
        /// <summary>
        /// Written into BubbleItem.lastSearchId by FindMatchBubble, UpdateHangBubble and
        /// FindBubbleCanbeLava; an item whose stamp equals the current value counts as already
        /// visited in the running search.
        /// </summary>
        private int _markSearchId = 0;
        /// <summary>
        /// Kept apart from _markSearchId and stamped into neighborSearchId, so GetNeighborItem can
        /// run inside the lava search without disturbing that search's lastSearchId marks.
        /// </summary>
        private int _neighborSearchId = 0;
        /// <summary>
        /// Set to the bubble manager's remove id at the end of UpdateHangBubble and reset to -1 on
        /// game start.
        /// </summary>
        private int _lastRemoveId = -1;

        private GamePlayScene m_playScene;
        /// <summary>
        /// Items registered through AddHangSearchPoint; UpdateHangBubble floods from each of them
        /// just as it does from the top row, so everything connected to them stays attached.
        /// </summary>
        private LinkedList<BubbleItem> _bubbleSearchPoints;

        private Stack<BubbleItem> _tmpStack_BubbleItemHead;
        /// <summary>
        /// Shared by FindMatchBubble and FindBubbleCanbeLava; both clear it on entry, because an
        /// early return can leave entries behind.
        /// </summary>
        private Stack<BubbleLogicEntity> _tmpStack_BubbleLogic;
        private List<BubbleRender> _tmpList_HangRender;
        private HashSet<HexPoint> _tmpHasSet_Hexpoint;

        public BubbleFinder()
        {
            _bubbleSearchPoints = new LinkedList<BubbleItem>();
            _tmpStack_BubbleItemHead = new Stack<BubbleItem>(256);
            _tmpStack_BubbleLogic = new Stack<BubbleLogicEntity>(256);
            _tmpList_HangRender = new List<BubbleRender>(128);
            _tmpHasSet_Hexpoint = new HashSet<HexPoint>();
        }

        /// <summary>
        /// Rows added above the top visible spawn row when choosing where the hang search starts;
        /// set to 10 on game start.
        /// </summary>
        internal int m_searchTopOffset { get; set; }

        void Start()
        {
            m_playScene = GamePlayScene.Instance;
            // After this, OnGameStart runs on every game start event, so counters and containers
            // are reset before each game.
            m_playScene.OnEvent<OnGameStartEvent>().SubscribePre(OnGameStart);
        }

        internal void OnGameStart(OnGameStartEvent e)
        {
            _bubbleSearchPoints.Clear();

            _lastRemoveId = -1;
            _markSearchId = 0;
            _neighborSearchId = 0;
            m_searchTopOffset = 10;

            _bubbleSearchPoints.Clear();
            _tmpStack_BubbleItemHead.Clear();
            _tmpStack_BubbleLogic.Clear();
            _tmpList_HangRender.Clear();
            _tmpHasSet_Hexpoint.Clear();
        }

        #region utility

        internal void AddHangSearchPoint(BubbleItem itemHead)
        {
            _bubbleSearchPoints.AddLast(itemHead);
        }

        internal void removeSearchPoint(BubbleItem itemHead)
        {
            _bubbleSearchPoints.Remove(itemHead);
        }

        /// <summary>
        /// A target matches only when it is a regular or chameleon bubble of exactly the source's
        /// color.
        /// </summary>
        bool RegularBubbleMatch(BubbleLogicEntity fromBubble,BubbleLogicEntity toBubble)
        {
            switch(toBubble.m_bubbleType)
            {
                case BubbleType.Type.RegularBubble:
                case BubbleType.Type.ChameleonBubble:
                    break;
                default: return false;
            }
            if (fromBubble.m_bubbleColor != toBubble.m_bubbleColor) return false;
            // Iced bubbles never match.
            if (toBubble.HasAttrFlag((uint)BubbleAttrType.Ice)) return false;

            return true;
        }
        /// <summary>
        /// Targets are limited as in RegularBubbleMatch, but a rainbow source accepts any color. A
        /// source of another type still needs equal colors: from a rainbow start a red and a blue
        /// neighbour both join, after which the red one only spreads to red bubbles and the blue
        /// one only to blue bubbles.
        /// </summary>
        bool RainbowBubbleMatch(BubbleLogicEntity fromBubble, BubbleLogicEntity toBubble)
        {
            if (toBubble.HasAttrFlag((uint)BubbleAttrType.Ice)) return false;

            switch (toBubble.m_bubbleType)
            {
                case BubbleType.Type.RegularBubble:
                case BubbleType.Type.ChameleonBubble:
                    break;
                default: return false;
            }

            switch (fromBubble.m_bubbleType)
            {
                case BubbleType.Type.RainbowBubble:
                    return true;
                default:
                    {
                        var from = fromBubble.m_bubbleColor;
                        var to = toBubble.m_bubbleColor;

                        if (from == to) return true;

                        return false;
                    }
            }                
        }
        /// <summary>
        /// Depth-first flood from fromBubbleLogic that appends the start and every reachable
        /// matching bubble to matchList without clearing it first. Returns false, leaving the list
        /// untouched, when the start is not attached and visible or is neither a regular nor a
        /// rainbow bubble; otherwise it returns true, even when the start is the only match.
        /// </summary>
        internal bool FindMatchBubble(BubbleLogicEntity fromBubbleLogic,List<BubbleLogicEntity> matchList)
        {
            if (!fromBubbleLogic.IsAttachedAndVisible) return false;

            System.Func<BubbleLogicEntity, BubbleLogicEntity, bool> matchFn = null;
            if(fromBubbleLogic.m_bubbleType == BubbleType.Type.RegularBubble)
            {
                matchFn = RegularBubbleMatch;
            }
            else if(fromBubbleLogic.m_bubbleType == BubbleType.Type.RainbowBubble)
            {
                matchFn = RainbowBubbleMatch;
            }
            if (matchFn == null) return false;
 
            // A fresh id stamps the start, so the flood can never add it a second time.
            ++_markSearchId;
            var fromBubbleItem = fromBubbleLogic.m_bubbleDef;
            fromBubbleItem.lastSearchId = _markSearchId;

            var searchStack = _tmpStack_BubbleLogic;
            if (searchStack.Count > 0) searchStack.Clear();

            searchStack.Push(fromBubbleLogic);
            matchList.Add(fromBubbleLogic);
        
            var data = m_playScene.gameLevel.levelData;

            while (searchStack.Count != 0)
            {
                var curBubble = searchStack.Pop();

                for (int i = 0; i < HexPoint.MainDirections.Count; i++)
                {
                    // check there are any uninspected neighbor item.
                    HexPoint np = curBubble.m_bubbleDef.hexPoint + HexPoint.MainDirections[i];
                    BubbleItem neighborItemInfo = data.GetLevelItemInfo(np);

                    if (neighborItemInfo == null)
                        continue;
                    if(neighborItemInfo.lastSearchId == _markSearchId)
                        continue;

                    BubbleItem head = neighborItemInfo.head;


                    // Group bubbles, and heads that own body cells, never take part in a match
                    // group.
                    if (BubbleType.IsGroup(head.m_bubbleLogic.m_bubbleType))
                        continue;
                    if (head.bodys.Count > 0)
                        continue;
                    var neighborLogic = neighborItemInfo.m_bubbleLogic;
                    if (!neighborLogic.IsAttachedAndVisible) continue;

                    if (!matchFn(curBubble, neighborLogic))
                        continue;
                    // Only a match marks the cell: a rainbow search can still reach a bubble that
                    // failed against a neighbour of another colour.
                    neighborItemInfo.lastSearchId = _markSearchId;

                    searchStack.Push(neighborLogic);
                    matchList.Add(neighborLogic);
                }
            }

            return true;
        }

        #endregion

        #region search hanging bubble

        /// <summary>
        /// marks every bubble connected to the search top row and to the search points,
        /// then lets every attached and visible bubble that was not reached hang.
        /// </summary>
        internal bool UpdateHangBubble()
        {
            // Returns false without changing anything when the grid has no rows, a spawn height is
            // invalid or top lies below bottom, or no attached renders exist. Otherwise it returns
            // true exactly when at least one bubble was made to hang.
            var data = m_playScene.gameLevel.levelData;
            if (data.gridList.RowCount == 0)
                return false;

            int topHeight = m_playScene.bubbleMananger.m_topVisibleSpawnRowHeight;
            int bottomHeight = m_playScene.bubbleMananger.m_bottomSpawnRowHeight;
            if (
                topHeight == GameLevel.INVALID_HEIGHT
                || bottomHeight == GameLevel.INVALID_HEIGHT
                || topHeight < bottomHeight
                )
            {
                return false;
            }
            if (m_playScene.bubbleMananger.m_attachedBubbleRenderList.Count == 0)
                return false;

            _markSearchId++;

            // For example, top row 20 plus offset 10 gives 30, and with a first row height of 25
            // the clamp caps it at 25; the int.MinValue lower bound leaves the lower end open.
            var searchTopHeight = topHeight + m_searchTopOffset;
            searchTopHeight = Mathf.Clamp(searchTopHeight, int.MinValue, data.gridList.FirstRowHeight);
        
            bool isNotWheelMode = m_playScene.gameMode.mode != LevelDefinition.GameMode.WHEEL;

            // Outside wheel mode the roof's Y replaces the computed height whenever the roof lies
            // inside the currently visible range, so the roof row becomes the anchor.
            if (isNotWheelMode)
            {
                var roofPoint = m_playScene.gameLevel.m_roofPoint;
                var searchRange = roofPoint.Y;
                var curTopV = m_playScene.bubbleMananger.m_curTopVisibleHeight;
                var curBottomV = m_playScene.bubbleMananger.m_curBottomVisibleHeight;

                if (searchRange <= curTopV && searchRange >= curBottomV)
                {
                    searchTopHeight = m_playScene.gameLevel.m_roofPoint.Y;
                }
            }

            // Null when no row exists at that height; the top-row flood is then skipped and the
            // hang scan starts at the first row of the grid.
            var topRow = data.gridList.GetRowAt(searchTopHeight);
            // Wheel mode has no top anchor, so there only the search points keep bubbles attached.
            if (isNotWheelMode && topRow != null)
            {
                for (var i = topRow.BufferStart; i < topRow.BufferEnd; i++)
                {
                    var itemHead = topRow.RowData[i];
                    if (itemHead == null)
                        continue;
                    var head = itemHead.head;
                    if (head.lastSearchId == _markSearchId)
                        continue;
                    MarkConnectedBubbleAsWall(head.m_bubbleLogic, data, searchTopHeight);
                }
            }

            var searchPointNode = _bubbleSearchPoints.First;

            while (searchPointNode != null)
            {
                var itemHead = searchPointNode.Value;
                // Next is read before the flood runs, so the walk does not depend on the node it
                // has just visited.
                searchPointNode = searchPointNode.Next;

                if (itemHead.lastSearchId == _markSearchId)
                    continue;

                MarkConnectedBubbleAsWall(itemHead.m_bubbleLogic, data, searchTopHeight);
            }

            // let hang begin
            var hangRenders = _tmpList_HangRender;
            if (hangRenders.Count > 0) hangRenders.Clear();

            // The scan follows rowNode links from the start row onward; rows in front of the start
            // row are never examined.
            LinkedListNode<GridListRow<BubbleItem>> it = null;
            if (topRow == null)
            {
                it = data.gridList.FirstRow.rowNode;
            }
            else
            {
                it = topRow.rowNode;
            }

            while (it != null)
            {
                var rowNode = it;
                it = it.Next;

                var row = rowNode.Value;

                for (var i = row.BufferStart; i < row.BufferEnd; i++)
                {
                    var itemHead = row.RowData[i];
                    if (itemHead == null)
                        continue;
                    if (!itemHead.IsHead)
                        continue;

                    if (!itemHead.m_bubbleLogic.IsAttachedAndVisible)
                        continue;

                    var render = itemHead.m_bubbleLogic.m_bubbleActor;

                    // A visible head left unstamped by both floods is disconnected. It is stamped
                    // here so it is collected only once.
                    if (itemHead.lastSearchId != _markSearchId)
                    {
                        itemHead.lastSearchId = _markSearchId;
                        hangRenders.Add(render);
                        continue;
                    }
                }
            }

            // Renders are collected first and hung in this separate loop, so every Hang call runs
            // only after the whole row walk has finished.
            for (int i = 0; i < hangRenders.Count; i++)
            {
                var bubbleRender = hangRenders[i];
                bubbleRender.m_logicDef.Hang();
            }


            _lastRemoveId = m_playScene.bubbleMananger.m_bubbleRemoveID;

            var count = hangRenders.Count;
            if (count > 0) hangRenders.Clear();
            return count > 0;
        }

        /// <summary>
        /// Depth-first flood that stamps every grid item connected to the start, whatever its type
        /// or visibility. A neighbour above clampHeight is stamped, so the hang scan treats it as
        /// reached, but it is not expanded, which keeps the flood from spreading above the search
        /// top.
        /// </summary>
        private void MarkConnectedBubbleAsWall(BubbleLogicEntity startBubbleLogic, BubbleGrid<BubbleItem> data, int clampHeight)
        {
            // depth first search the connected bubble.
            var searchStack = _tmpStack_BubbleItemHead;

            startBubbleLogic.m_bubbleDef.lastSearchId = _markSearchId;

            searchStack.Push(startBubbleLogic.m_bubbleDef);

            var levelData = m_playScene.gameLevel.levelData;
            while (searchStack.Count != 0)
            {
                var curBubble = searchStack.Pop();

                for (int i = 0; i < HexPoint.MainDirections.Count; i++)
                {
                    // check there are any uninspected neighbor item.
                    HexPoint np = curBubble.hexPoint + HexPoint.MainDirections[i];
                    BubbleItem neighborItemInfo = levelData.GetLevelItemInfo(np);

                    if (neighborItemInfo == null)
                        continue;
                    if (neighborItemInfo.lastSearchId == _markSearchId)
                        continue;
                    neighborItemInfo.lastSearchId = _markSearchId;

                    if (neighborItemInfo.hexPoint.Y > clampHeight) continue;
                    searchStack.Push(neighborItemInfo);
                }
            }
        }
        #endregion

        #region Find Neighbor bubble
        /// <summary>
        /// Appends to outList the logic of each distinct head next to any cell of the bubble or of
        /// its bodys, leaving out the bubble itself and, when the flags ask for it, dead heads or
        /// heads with no actor. Cells and heads are both stamped with a fresh neighborSearchId, so
        /// a multi-cell neighbour that touches several of the bubble's cells is added once.
        /// </summary>
        internal void GetNeighborItem(BubbleLogicEntity bubble, List<BubbleLogicEntity> outList
            , bool needRender = false, bool needAlive = true)
        {
            _neighborSearchId++;
            var data = m_playScene.gameLevel.levelData;

            // Pooled list holding the bubble's own cells; it is cleared and released before
            // returning.
            var list = ListPool<BubbleItem>.Get();

            list.Add(bubble.m_bubbleDef);
            list.AddRange(bubble.m_bubbleDef.bodys);

            for (int k = 0; k < list.Count; k++)
            {
                var itemHead = list[k];

                for (int i = 0; i < HexPoint.MainDirections.Count; i++)
                {
                    HexPoint np = itemHead.hexPoint + HexPoint.MainDirections[i];
                    BubbleItem lvItem = data.GetLevelItemInfo(np);

                    if (lvItem == null)
                        continue;

                    if (lvItem.neighborSearchId == _neighborSearchId)
                        continue;
                    // The cell is stamped before the filters below, so a rejected cell is not
                    // examined again through another of the bubble's cells.
                    lvItem.neighborSearchId = _neighborSearchId;

                    var head = lvItem.head;
                    if (head == bubble.m_bubbleDef)
                        continue;

                    if(needAlive) {
                        if (!head.m_bubbleLogic.m_isAlive) continue;
                    }
                    if (needRender && !head.m_bubbleLogic.m_bubbleActor) continue;
                    
                    // A body cell's head may already have been added through another of its cells.
                    // A head cell was stamped just above, so this test only makes sense for body
                    // cells.
                    if (lvItem != head)
                    {
                        if (head.neighborSearchId == _neighborSearchId) continue;
                    }
                
                    head.neighborSearchId = _neighborSearchId;
                    outList.Add(head.m_bubbleLogic);
                }
            }

            list.Clear();
            ListPool<BubbleItem>.Release(list);
        }


        #endregion

        #region utility for drop bubble

        /// <summary>
        /// Accepts a cell whose world position lies inside the play area and below the roof limit
        /// and whose offset column is non-negative. Columns 0 to 9 always pass, column 10 passes
        /// only on a long row, and higher columns fail: on a long row 10 passes and 11 fails, on a
        /// short row 10 fails.
        /// </summary>
        internal bool IsValidPoint(HexPoint hp)
        {
            Vector2 wpos = m_playScene.gameLevel.CubicToWorldPosition(hp);
            if (!m_playScene.gameLevel.m_playArea.Contains(wpos))
            {
                return false;
            }
            if (wpos.y >= m_playScene.levelScroll.roofLimitedHeight)
            {
                return false;
            }
            Vector2Int op = GameUtil.HexPointToOffsetPoint(hp);
            if (op.x < 0)
            {
                return false;
            }

            if (op.x <= 9)
                return true;
            if (GameUtil.IsLongRow(op.y))
            {
                if (op.x > 10)
                    return false;
            }
            else
            {
                if (op.x > 9)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Looks at the neighbours of every attached render and appends each empty cell that passes
        /// IsValidPoint, returning once outList holds maxNum entries. The count includes any
        /// entries the caller had already put in the list.
        /// </summary>
        internal void FindEmptyGrid(int maxNum, bool requireVisible,List<HexPoint> outList)
        {
            var data = m_playScene.gameLevel.levelData;

            if (data.gridList.RowCount == 0)
            {
                return;
            }
            var searchList = m_playScene.bubbleMananger.m_attachedBubbleRenderList;
            if (searchList.Count == 0)
            {
                return;
            }

            var searched = _tmpHasSet_Hexpoint;
            try
            {
                var it = searchList.First;
                while (it != null)
                {
                    var cur = it;
                    it = it.Next;

                    var val = cur.Value;

                    var hp = val.m_bubbleDef.hexPoint;

                    for (int i = 0; i < HexPoint.MainDirections.Count; i++)
                    {
                        HexPoint np = hp + HexPoint.MainDirections[i];

                        // The set keeps a cell shared by two attached bubbles from being tested or
                        // added twice; the finally block clears it even after the early return.
                        if (searched.Contains(np)) continue;
                        searched.Add(np);

                        BubbleItem itemInfo = data.GetLevelItemInfo(np);

                        if (itemInfo == null)
                        {
                            if (IsValidPoint(np))
                            {
                                outList.Add(np);
                                if (outList.Count >= maxNum)
                                    return;
                            }
                            continue;
                        }

                    }

                }
            }
            finally
            {
                _tmpHasSet_Hexpoint.Clear();
            }
        }

        /// <summary>
        /// Builds one random chain rather than a full flood. Each step shuffles the current
        /// bubble's neighbours and pushes only the first that qualifies, so the walk ends when a
        /// bubble has no qualifying neighbour or when matchList reaches maxCount. For example, with
        /// maxCount 3 the path lava, A, B, C returns right after C is added.
        /// </summary>
        internal void FindBubbleCanbeLava(BubbleLogicEntity lavalBubble, BubbleLogicEntity nextBubble,List<BubbleLogicEntity> matchList, int maxCount, bool requireActive)
        {
            var searchStack = _tmpStack_BubbleLogic;
            if (searchStack.Count > 0) searchStack.Clear();

            // The lava bubble is stamped up front, so it never qualifies and is never added to the
            // list.
            lavalBubble.m_bubbleDef.lastSearchId = ++_markSearchId;

            var entityManager = SingletonMonoBehavior<BubbleEntityManager>.Instance;
            // The check stamps the bubble before testing it, so a rejected bubble is never tried
            // again in this search. requireActive picks between the attached-and-visible test and
            // the alive test.
            System.Func<BubbleLogicEntity, bool> CanbeLava = logic => {
                var bubbleItem = logic.m_bubbleDef;
                if (bubbleItem.lastSearchId == _markSearchId)
                    return false;
                bubbleItem.lastSearchId = _markSearchId;
                if (requireActive)
                {
                    if (!logic.IsAttachedAndVisible) return false;
                }
                else
                {
                    if (!bubbleItem.m_bubbleLogic.m_isAlive) return false;
                }

                if (!entityManager.CanbeLava(bubbleItem.m_bubbleLogic.m_bubbleType)) return false;
                if (logic.m_killable.IsInvincible) return false;
                return true;
            };

            // A qualifying nextBubble becomes the first entry and the start of the chain;
            // otherwise the chain starts from the lava bubble itself, which is not added.
            if (nextBubble != null && CanbeLava(nextBubble))
            {
                matchList.Add(nextBubble);
                searchStack.Push(nextBubble);
            }
            else
            {
                searchStack.Push(lavalBubble);
            }

            var neighbors = ListPool<BubbleLogicEntity>.Get();
            try
            {
                while (searchStack.Count != 0)
                {
                    var curBubble = searchStack.Pop();

                    GetNeighborItem(curBubble, neighbors, false, true);

                    Dest.Math.Util.Shuffle(neighbors);

                    for (int i = 0; i < neighbors.Count; i++)
                    {
                        var neighborItemInfo = neighbors[i];

                        if (!CanbeLava(neighborItemInfo))
                            continue;

                        searchStack.Push(neighborItemInfo);
                        matchList.Add(neighborItemInfo);
                        if (matchList.Count >= maxCount)
                            return;
                        // Stopping after one push keeps the stack to a single bubble, which is
                        // what makes the result a path and not a region.
                        break;
                    }
                    // Cleared because GetNeighborItem appends to the list rather than replacing
                    // its contents.
                    neighbors.Clear();
                }
            }
            finally
            {
                neighbors.Clear();
                ListPool<BubbleLogicEntity>.Release(neighbors);
            }
        }
        #endregion
    }

}
