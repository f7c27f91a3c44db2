/*
 * Builds and maintains the bubble grid of a level. On the load event, a coroutine reads the level
 * definition and turns each bubble definition into a typed, coloured item created in LevelData. It
 * parks each item under a hidden holder, builds windmill groups, and then publishes loaded and
 * reload events. LevelData's add and remove callbacks keep a linked list of live bubble logic in
 * step and update the tracker; during play they also schedule scroll and hanging checks. HexMap
 * converts between cubic cells and positions local to the bubbles object, and the level transforms
 * carry those positions to world space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace SolneDex.Bubble.Play
{
    /**
	 * Manages bubble grid logic which is attached to the bubbleMap gameObject.
	 * Uses the HexMap to convert between local point in bubbleMap object and cubic cells
	 */
    public  class GameLevel : BaseGameService
    {
        public const int MAX_BUBBLE_IN_WIDTH = 11; //maximum number of bubble in a row
        
        //Cubic cell to bubble object conversions
        internal HexMap map;
        
        private LevelData _levelData;
        private HexPoint _wheelPivot; //for rotation effect in bubble object, coord in cubic
        
        private Rect _playArea;
        /// <summary>
        /// Sentinel for a missing row, taken from BubbleGrid. The height properties below return
        /// it, as a float, when LevelData reports no such row.
        /// </summary>
        public static readonly int INVALID_HEIGHT = BubbleGrid<BubbleItem>.INVALID_HEIGHT;
        public static readonly int BOTTOM_SNAP = -9;
        private GamePlayScene playScene;
        
        // 某颗泡泡被添加到map中时，会触发该事件
        internal event Action<BubbleItem> onAddBubbleEvent;

        // 某颗泡泡从map中移除时，会触发该事件
        internal event Action<BubbleItem> onRemoveBubbleEvent; 
        
         internal LevelData levelData {
            get {
                return _levelData;
            }
        }

        //bubble anchor position where the bubble grid is attached to
        internal HexPoint wheelPiviot {
            get {
                return _wheelPivot;
            }
        }
        
        public Rect m_playArea {
            get {
                return _playArea;
            }
        }
        
        /// <summary>
        /// Half the x dimension of a map cell. UpdateBubbleGridMap passes one eleventh of the
        /// play-area width as that dimension.
        /// </summary>
        public float cellRadius {
            get {
                return map.GetCellDimensions().x / 2;
            }
        }
        
        public float bubbleCellRadius {
            get {
                return cellRadius * bubbleCellScale;
            }
        }

        /// <summary>
        /// Three quarters of the cell's y dimension. For example, a y of 1.15 gives 1.5 × 1.15 / 2
        /// = 0.8625.
        /// </summary>
        public float cellHeight {
            get {
                Vector2 dim = map.GetCellDimensions();
                return (1.5f * dim.y) / 2;
            }
        }

        /// <summary>
        /// Scale applied to cellRadius to get bubbleCellRadius; at 1 the two are equal.
        /// </summary>
        public float bubbleCellScale = 1f;

        /// <summary>
        /// 60% of cellRadius, so a radius of 0.5 gives 0.3.
        /// </summary>
        public float shooterCellRadius {
            get {
                return cellRadius * 0.6f;
            }
        }
        /// <summary>
        /// Cubic row of the roof, copied from the level definition's roofPositionY on every load
        /// and reload.
        /// </summary>
        private int _curRoofPointY;
        
        internal HexPoint m_roofPoint {
            get {
                return new HexPoint(0, _curRoofPointY);
            }
        }

        /// <summary>
        /// Each BubbleLogicEntity carries its own node (m_listNode), so adding and removing take
        /// constant time. A non-null node.List tells whether the bubble is already listed.
        /// </summary>
        private LinkedList<BubbleLogicEntity> _bubbleLists = new LinkedList<BubbleLogicEntity>();

        public bool m_isLevelLoaded
        {
            get;
            private set;
        }

        public LinkedList<BubbleLogicEntity> m_bubbleLists
        {
            get
            {
                return _bubbleLists;
            }
        }
        
        /// <summary>
        /// Clears both events so the component starts with no listeners.
        /// </summary>
        void Awake () {
            this.onAddBubbleEvent = null;
            this.onRemoveBubbleEvent = null;
        }
        
        /// <summary>
        /// map and _levelData are created here, and the load, attach and game-enter events are
        /// hooked. Before this runs, map is null.
        /// </summary>
        override public void OnFinishSetup() {
            base.OnFinishSetup();
            playScene = GamePlayScene.Instance;
            map = new HexMap();
            _levelData = LevelData.Instance;
            
            playScene.OnEvent<OnLoadLevelEvent>().Subscribe(OnLoadLevel);
            playScene.OnEvent<OnPlayerBubbleAttachedEvent>().Subscribe(OnPlayerBubbleAttached);
            playScene.OnEvent<OnGameEnterEvent>().Subscribe(OnGameEnter);
        }

        /// <summary>
        /// Runs on each game entry. It clears the loaded flag, resets LevelData and attaches this
        /// component's add and remove handlers to LevelData's events.
        /// </summary>
        void OnGameEnter(OnGameEnterEvent e) {
            m_isLevelLoaded = false;
            _levelData.Reset();
            _levelData.onAddItemEvent += OnLevelAddBubble;
            _levelData.onRemoveItemEvent += OnLevelRemoveBubble;
        }

        /// <summary>
        /// Maps a definition to the type and colour actually spawned. Ice, zombie and bomb types
        /// first become RandomBubble2, which then becomes a regular bubble with a random colour.
        /// Start becomes regular, with its colour looked up from its colour index. Chameleons keep
        /// their type and get a random colour. Every other type keeps its type and the definition's
        /// colour, cast directly. Example: Start with color 12 is clamped to index 8 and becomes a
        /// regular bubble of getColor(8).
        /// </summary>
        BubbleTypeColor ParseBubbleColor(LevelDefinition.BubbleDefinition bd) {
            RandomBubbleManager randomManager = playScene.randomBubbleManager;
            BubbleType.Type type = (BubbleType.Type)bd.type;
            BubbleTypeColor ret = new BubbleTypeColor();
            int retColor;
            switch (type) {
                case BubbleType.Type.IceBubble:
                case BubbleType.Type.Zombie:
                case BubbleType.Type.BombBubble:
                    type = BubbleType.Type.RandomBubble2;
                    break;
            }
            ret.type  = type;
            ret.color = (BubbleColor.Color)bd.color;
            switch (type) {
                case BubbleType.Type.Start:
                    //输入colorIndex，得到颜色
                    retColor = Mathf.Min(bd.color, 8); //限制范围为8
                    ret.color = randomManager.getColor(retColor);
                    ret.type  = BubbleType.Type.RegularBubble;
                    break;
                case  BubbleType.Type.RandomBubble2: // RandomBubble2: 随机不可交换的静态泡泡
                   ret.type = BubbleType.Type.RegularBubble;
                   ret.color = randomManager.getRandomColor();
                   break;
                case BubbleType.Type.ChameleonBubble:
                    ret.color = randomManager.getRandomColor();
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// The coroutine spreads loading over frames, so m_isLevelLoaded stays false until it
        /// finishes.
        /// </summary>
        void OnLoadLevel(OnLoadLevelEvent e) {
            StartCoroutine(LoadLevelItem());
        }

        /// <summary>
        /// Attribute bit 4 forces the star type before colour parsing, overriding whatever type the
        /// definition holds; the star then keeps the definition's colour through the default case.
        /// The cloud and ice bits only add attributes afterwards and don't change the type. The
        /// position arrives in offset coordinates and is converted to cubic before LevelData
        /// creates the item.
        /// </summary>
        private BubbleItem _ParseBubble(LevelDefinition.BubbleDefinition bd) {
            int attrStar = 4;
            if((bd.attr & attrStar) != 0) {
                bd.type = (int)BubbleType.Type.StarBubble;
            }
            
            BubbleTypeColor btc = ParseBubbleColor(bd);
            HexPoint p = GameUtil.OffsetPointToHexPoint(bd.pos);

            BubbleItem item = AttachToGrid(p, btc.type, btc.color);

            int cloudIndex = (int)BubbleAttr_Type.Bit.Cloud;
            if((bd.attr & cloudIndex) != 0) {
                item.m_bubbleLogic.AddAttr(BubbleAttrType.Cloud);
            }

            int iceIndex = (int)BubbleAttr_Type.Bit.Ice;
            if((bd.attr & iceIndex) != 0) {
                item.m_bubbleLogic.AddAttr(BubbleAttrType.Ice);
            }

            return item;
        }

        /// <summary>
        /// windmillList and chainList are paired by index, so chainList needs an entry for every
        /// windmill. Each group item's logic is read as WindMillBubbleLogic and given its chain.
        /// The windmill and every body bubble are parented to the hidden holder, the same as single
        /// bubbles.
        /// </summary>
        private void _ParseWindMill(List<Vector2Int>[] windmillList, List<Vector2Int>[] chainList) {
            for(int i = 0; i < windmillList.Length; i++) {
                List<Vector2Int> gear = windmillList[i];
                
                BubbleItem complexItem = levelData.CreateGroupItem(gear.ToArray(), BubbleType.Type.WindMillBubble, BubbleColor.Color.None);
                WindMillBubbleLogic windMill = complexItem.m_bubbleLogic as WindMillBubbleLogic;
                windMill.SetChain(chainList[i]);
                windMill.transform.SetParent(playScene.bubbleMananger.m_disableBubbleHolderTr, false);
                
                for(int j = 0; j < windMill.m_bubbleDef.bodys.Count; j++) {
                    BubbleItem item = windMill.m_bubbleDef.bodys[j];
                    item.m_bubbleLogic.transform.SetParent(playScene.bubbleMananger.m_disableBubbleHolderTr, false);
                }
            }
        }

        /// <summary>
        /// Places every definition bubble and yields one frame after each 400, so a large level
        /// doesn't stall in a single frame. For example, 1000 bubbles are spread over three frames.
        /// Windmills are built after all single bubbles exist.
        /// </summary>
        IEnumerator LoadLevelItem() {
            LevelDefinition ld = PlaySceneSettings.Instance.levelDefinition;
            _curRoofPointY = ld.roofPositionY;
            int lowestY = 0;


            int count = 0;
            for(int i = 0; i < ld.bubbleList.Count;i++) {
                LevelDefinition.BubbleDefinition bd = ld.bubbleList[i];
                lowestY = Mathf.Min(lowestY, bd.pos.y);
                
                BubbleItem item = _ParseBubble(bd);

                //最开始的时候加到不显示的区域
                BubbleLogicEntity logic = item.m_bubbleLogic;
                // Passing false keeps the local transform values, so positions stay relative to
                // the hidden holder.
                logic.transform.SetParent(playScene.bubbleMananger.m_disableBubbleHolderTr, false);
                
                // Assure that Unity get a break after loading x bubbles
                count++;
                if(count >= 400) {
                    count = 0;
                    yield return null;
                }
            }

            if(ld.gearsList != null) {
                _ParseWindMill(ld.gearsList, ld.ringPosList);    
            }
            
            // The flag is set before publishing, so listeners of both events already see the level
            // as loaded.
            m_isLevelLoaded = true;
            playScene.Publish(new OnLevelLoadedEvent());
            playScene.Publish(new OnLevelReloadEvent());
        }
        
        public void ReleaseLevel() {
 
        }

        /// <summary>
        /// frame is passed by reference. UpdateBubbleGridMap re-spans it before it is stored and
        /// the change is published.
        /// </summary>
        public void UpdatePlayArea(ref Rect frame) {
            UpdateBubbleGridMap(ref frame);
            _playArea = frame;

            //notify whom would be interested
            playScene.Publish(new OnPlayAreaChangedEvent(), false);
        }
        
        /// <summary>
        /// Gives the map a cell x size of one eleventh of the frame width. It shifts the map so the
        /// columns are centred on the anchor, then re-spans the frame to eleven cells about its
        /// centre. Example: width 22 gives a cell x size of 2, a halfWidth of 22, a shift of -11 +
        /// 1 = -10, and x limits of centre - 11 and centre + 11.
        /// </summary>
        void UpdateBubbleGridMap(ref Rect frame) {
            //cell radius
            float radius = frame.width / MAX_BUBBLE_IN_WIDTH;
            map.updateDimension(new Vector2(radius, radius * 1.15f));

            //map the middle of #6 column to the anchor position
            float halfWidth = MAX_BUBBLE_IN_WIDTH * radius;
            map.TranslateX(-halfWidth/2 + radius/2);

            //update screen exterior
            float anchorX = frame.center.x;
            frame.xMin = anchorX - halfWidth/2;
            frame.xMax = anchorX + halfWidth/2;

        }

        /// <summary>
        /// A node that is already in a list means a repeated add, so it is logged and ignored.
        /// Every accepted add updates the list and the tracker. The event and the 0.2 scroll
        /// request happen only while the player can play.
        /// </summary>
        private void OnLevelAddBubble(BubbleItem bubbleItem) {
            if(bubbleItem.m_bubbleLogic.m_listNode.List != null) {
                Debug.LogError("OnLevelAddBubble, error");
                return;
            }
            _bubbleLists.AddLast(bubbleItem.m_bubbleLogic.m_listNode);

            playScene.bubbleTracker.OnAddBubbleItem(bubbleItem);

            if(playScene.IsPlayerCanPlay) {

                if(onAddBubbleEvent != null) {
                    onAddBubbleEvent(bubbleItem);
                }

                OnLevelChanged();

                // 更新地图位置
                playScene.levelModifyManager.RequestUpdateLevelScroll(0.2f);
            }
        }

        /// <summary>
        /// The reverse of OnLevelAddBubble: a node that is in no list is logged and ignored.
        /// Outside the Playing state only the list and the tracker change. While playing, listeners
        /// hear of the removal, a hanging check is requested with 0.5, and a scroll update is
        /// requested with 0.2.
        /// </summary>
        void OnLevelRemoveBubble(BubbleItem bubbleItem) {
            if(bubbleItem.m_bubbleLogic.m_listNode.List == null) {
                Debug.LogError("OnLevelRemoveBubble, error");
                return;
            }
            _bubbleLists.Remove(bubbleItem.m_bubbleLogic.m_listNode);

            playScene.bubbleTracker.OnRemoveBubbleItem(bubbleItem);


            //消除过程中不计算悬浮泡泡
            if (playScene.gameMode.m_curGameState != GameState.Playing) {
                return;
            }

            if (onRemoveBubbleEvent != null) {
                onRemoveBubbleEvent(bubbleItem);
            }

            OnLevelChanged();

            //Schedule Checking hanging
            playScene.levelModifyManager.RequestUpdateHangBubble(0.5f);

            // 更新地图位置
            playScene.levelModifyManager.RequestUpdateLevelScroll(0.2f);
        }

        void OnLevelChanged() {

        }

        /// <summary>
        /// Converts cubic coordinates to offset coordinates and defers to the offset overload.
        /// </summary>
        internal bool IsValidBubblePosition(HexPoint point) {
            int x, y;
            GameUtil.HexPointToOffsetPoint(point.X, point.Y, out x, out y);
            return IsValidBubblePosition(x, y);
        }

        //x and y mean the offset position
        internal bool IsValidBubblePosition(int x, int y) {
            return true;
        }

        /// <summary>
        /// Creates the item in LevelData at cubic point p. SpawnVisibleBubbleAtGrid treats a null
        /// result as failure.
        /// </summary>
        internal  BubbleItem AttachToGrid(HexPoint p, BubbleType.Type type, BubbleColor.Color color) {
            BubbleItem item = _levelData.CreateItem(p, type, color);
            return item;
        }
        
        //detach a bubble from the grid at given cubic position
        internal  bool DetachFromGrid(HexPoint p) {
            // Passes on LevelData's result for removing the bubble at p.
            bool success = _levelData.RemoveBubble(p);
            return success;
        }
    
        //cubic to bubbles object position
        internal Vector2 CubicToBubblesObjectPosition(HexPoint point) {
            // The HexPoint indexer gives a position local to the bubbles object. The Vector2
            // indexer used by LocalToCubic goes the other way.
            return map[point];
        }
        
        //cube point to world bubble position
        internal Vector2 CubicToWorldPosition(HexPoint point) {
            // Takes the cell's local position in the bubbles object, then that object's transform
            // carries it to world space.
            Vector2 localPos = CubicToBubblesObjectPosition(point);
            return playScene.levelTransform.bubblesObjectTr.TransformPoint(localPos);
        }

        //translate the world position to the offset position of the bubble grid
        public Vector2 WorldToOffsetPosition(Vector2 worldPos) {
            // Snaps a world position to a cubic cell, then converts it to offset coordinates. The
            // result holds whole numbers in a Vector2.
            HexPoint localPos = WorldPositionToCubic(worldPos);
            int x = 0, y = 0;
            GameUtil.HexPointToOffsetPoint(localPos.X, localPos.Y, out x, out y);
            return new Vector2(x, y);
        }

        internal HexPoint WorldPositionToCubic(Vector2 worldPos) {
            // InverseTransformPoint brings the world point into the bubbles object's local space
            // before the map snaps it to a cell.
            worldPos = playScene.levelTransform.bubblesObjectTr.InverseTransformPoint(worldPos);
            return this.map[worldPos];
        }

        internal HexPoint LocalToCubic(Vector2 localPos) {
            return this.map[localPos];
        }

        internal float TopHeightWorld {
            get {
                // Reads the world y of column 0 of the top row, or INVALID_HEIGHT when LevelData
                // reports none.
                int topY = levelData.topRowHeight;
                if(topY == INVALID_HEIGHT)
                    return INVALID_HEIGHT;

                return CubicToWorldPosition(new HexPoint(0, topY)).y;
            }
        }
        
        /** @property roofHeight local y position
         */
        internal float RoofHeightInBubbleObject {
            get {
                // The roof cell's local y, shifted by the bubbles object's own local y, which
                // SetWheelPivot sets.
                return CubicToBubblesObjectPosition(m_roofPoint).y + playScene.levelTransform.bubblesObjectTr.localPosition.y;
            }
        }

        /** @property roofHeight world y position
         */
        internal float RoofBubbleHeightWorld {
            get {
                return CubicToWorldPosition(m_roofPoint).y;
            }
        }

        /** @property basementHeight world y position
         */
        internal float BottomBubbleHeightWorld {
            get {
                // Reads the world y of column 0 of the bottom row, or INVALID_HEIGHT when there is
                // no bottom row.
                int rowHeight = levelData.bottomRowHeight;
                if(rowHeight == INVALID_HEIGHT)
                    return INVALID_HEIGHT;
				return CubicToWorldPosition(new HexPoint(0, rowHeight)).y;
            }
        }

        /** @property height of the bubbleItem's row local y position
         */
        internal float BottomBubbleHeightLocal {
            get {
                // Same as BottomBubbleHeightWorld, but in the bubbles object's local space.
                int rowHeight = levelData.bottomRowHeight;
                if(rowHeight == INVALID_HEIGHT)
                    return INVALID_HEIGHT;
                return CubicToBubblesObjectPosition(new HexPoint(0,  rowHeight)).y;
            }
        }

        internal void SetWheelPivot(HexPoint p) {
            // Moves the bubbles object by the negated local position of p. When that object is
            // unrotated and unscaled, this puts cell p on its parent's origin. Example: map[p] =
            // (1.5, -3) gives a local position of (-1.5, 3, 0).
            _wheelPivot = p;
            Vector2 offset = -map[p];
            playScene.levelTransform.bubblesObjectTr.localPosition = new Vector3(offset.x, offset.y, 0);
        }

        internal float GetLevelRotation() {
            // Unity reports local Euler angles in the 0–360 range, so a turn of -10 reads back as
            // 350.
            return playScene.levelTransform.rotationObjectTr.localEulerAngles.z;
        }

        internal void SetLevelRotation(float z) {
            // Rotate adds z degrees to the current rotation rather than setting an absolute angle.
            // For example, two calls with 15 leave the level turned by 30.
            playScene.levelTransform.rotationObjectTr.Rotate(0, 0, z);
        }

        internal float GetLevelHeight() {
            // An empty grid gives 0. Otherwise the result is the world distance from the roof row
            // down to the bottom row.
            if (levelData.gridList.RowCount == 0) {
                return 0;
            }

            return RoofBubbleHeightWorld - BottomBubbleHeightWorld;
        }
        
        internal HexPoint GetPerfectPositionForNewBubble(BubbleRender bubble, BubbleRender hitBubble) {
            // Snaps the ammo's world position to an offset cell. An occupied cell is logged and
            // gives HexPoint.INVALID; a free cell is returned in cubic coordinates.
            Vector2 perfectOffsetPosition = WorldToOffsetPosition(bubble.transform.position);
            int x = (int)perfectOffsetPosition.x;
            int y = (int)perfectOffsetPosition.y;
            if(!IsValidBubblePosition(x, y)) {
                Debug.LogError("position is invalid x = " + perfectOffsetPosition.x + " y = " + perfectOffsetPosition.y);
                return HexPoint.INVALID;
            }

            BubbleItem item = levelData.GetLevelItemInfo(x, y);
            if(item != null) {
                Debug.LogError("there has a bubble in the positin");
                return HexPoint.INVALID;
            }

            return GameUtil.OffsetPointToHexPoint(x, y);
        }

        private void OnPlayerBubbleAttached(OnPlayerBubbleAttachedEvent e) {
            // Bubbles that aren't attached and visible are ignored. The attach action goes through
            // the level modify manager. The hit force is applied unless the bubble was absorbed by
            // a black hole.
            if(!e.bubbleAmmo.IsAttachedAndVisible) {
                return;
            }

            var action =
                PlayerBubbleAttachedAction.Create(e.bubbleAmmo, e.hitBubble);
            playScene.levelModifyManager.PerformAction(action);

            if(e.bubbleAmmo.m_killable.killedReason != BubbleHitType.AbsorbByBlackHole) {
                playScene.gameMode.OnApplyForce(e.bubbleAmmo, e.velocity);
            }
        }

        public void DestroyAllBubbles() {
            // Does nothing while the game state is Playing.
            if(playScene.gameMode.m_curGameState == GameState.Playing) {
                Debug.LogError("destroy all bubble while playing?");
                return;
            }
            LinkedListNode<BubbleLogicEntity> nextNode = _bubbleLists.First;
            while(nextNode != null) {
                LinkedListNode<BubbleLogicEntity> curNode = nextNode;
                // Next is read before DestroyBubble, so the walk continues even if destroying a
                // bubble unlinks its node from _bubbleLists.
                nextNode = nextNode.Next;
                
                BubbleLogicEntity bubbleLogic = curNode.Value;
                bubbleLogic.DestroyBubble(0.0f, 0.1f);
            }
 
        }
        
        //spawn a visible bubble without any callback
        internal BubbleLogicEntity SpawnVisibleBubbleAtGrid(HexPoint p, BubbleType.Type type, BubbleColor.Color color) {
            // The item is made visible at once instead of waiting under the hidden holder like
            // loaded bubbles.
            BubbleItem item = AttachToGrid(p, type, color);
            if(item == null) {
                Debug.LogError("SpawnNewBubbleAt fail");
                return null;
            }
            
            BubbleLogicEntity bubbleLogic = item.m_bubbleLogic;
            bubbleLogic.UpdateVisibility(Visibility.Visible, false);
            return bubbleLogic;
        }

        public BubbleLogicEntity SpawnBubbleAmmo(BubbleType.Type type, BubbleColor.Color color) {
            // Creates the bubble from the factory only, without placing it in LevelData, then
            // colours it, shows it and puts it in the ammo state. Returns null when the factory
            // returns nothing.
            BubbleItem item = BubbleItemFactory.create(type);
            if(item == null) {
                return null;
            }

            BubbleLogicEntity bubbleLogic = item.m_bubbleLogic;
            bubbleLogic.SetColor(color);
            bubbleLogic.UpdateVisibility(Visibility.Visible, false);
            bubbleLogic.TriggerState(BubbleState.Ammo, false);
            return bubbleLogic;
        }
        
        /**
         * Reload the level again. It's internal level data are cleeared after a previous loading.
         * So it's safe to reload as if the game never happened.
         */
        public void ReloadLevel() {
            // Unlike LoadLevelItem, this first resets the random colour setup and parses all
            // bubbles in one frame. It publishes only the reload event and leaves m_isLevelLoaded
            // as it was.
            DestroyAllBubbles();
            
            playScene.randomBubbleManager.SetupColor();
            LevelDefinition ld = PlaySceneSettings.Instance.levelDefinition;
            _curRoofPointY = ld.roofPositionY;
            
            for(int i = 0; i < ld.bubbleList.Count;i++) {
                LevelDefinition.BubbleDefinition bd = ld.bubbleList[i];
                BubbleItem item = _ParseBubble(bd);
                
                //最开始的时候加到不显示的区域
                BubbleLogicEntity logic = item.m_bubbleLogic;
                logic.transform.SetParent(playScene.bubbleMananger.m_disableBubbleHolderTr, false);
            }
            
            if(ld.gearsList != null) {
                _ParseWindMill(ld.gearsList, ld.ringPosList);    
            }

            this.Publish(new OnLevelReloadEvent(), false);
        }
    }
}
