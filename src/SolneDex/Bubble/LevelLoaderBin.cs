/*
 * Reads and writes a packed binary file of levels and turns one level into a LevelDefinition. The
 * file starts with a one-byte signature, then the level records back to back, then a trailer of
 * (level, offset) int pairs, then the trailer's byte length. Writing fills _levelOffset as records
 * are added, and recordLevelPos writes the trailer. Reading loads the file as a resource, builds
 * _levelOffset from the trailer once, then seeks to the requested record. loadLevel drives the
 * read path and copies the record's fields into levelDefinition, negating y coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace SolneDex.Bubble
{
	public class LevelLoaderBin : BaseLevelLoader
	{
		/// <summary>
		/// Maps a level number to the byte offset of its record from the start of the file. It is
		/// filled while writing or by readRecordedLevelPos; while it is not empty the trailer is
		/// not read again.
		/// </summary>
		private Dictionary<int, int> _levelOffset = new Dictionary<int, int> ();
		private BinaryReader _binaryReader;
		private BinaryWriter _binaryWriter;

		public string getLevelDataFilePath(bool isWriter,string fileName = null)
		{
			string curLevePath = null;
			if (isWriter) {
				// In write mode fileName is a folder and the level file lies under it; in read
				// mode the path comes from the level manager.
				const string levelBig = "/CoveredLevel/levelBig.txt";
				curLevePath = fileName + levelBig;
			}
			else
			{
				curLevePath = LevelManagerService.getLevelFile();
			}
			return curLevePath;
		}

		public bool Open(bool isWrite,string filePath = null)
		{
			string fileName = getLevelDataFilePath (isWrite, filePath);
			bool ret = false;
			if (isWrite) {
				ret = openWriteFile (fileName);
			} else {
				ret = openReadFile (fileName);
			}
			return ret;
		}

		public void Close(bool isWrite)
		{
			// Each flag closes only its own stream and leaves the other open.
			if (_binaryReader != null && isWrite == false) {
				_binaryReader.Close ();
				_binaryReader = null;
			}
			if (_binaryWriter != null) {
				if (isWrite) {
					_binaryWriter.Flush ();
					_binaryWriter.Close ();
					_binaryWriter = null;
				}
			}
		}

		private bool openReadFile(string fileName)
		{
			if (_binaryReader == null) {
				BinaryReader br;
				try{
                    // Read mode loads through Resources.Load, so fileName is a resource path, and
                    // all the bytes are wrapped in a memory stream.
                    TextAsset ta = Resources.Load<TextAsset>(fileName);
                    if (ta == null) {
                        Debug.LogError("Cannot open resource bin " + fileName + " file!");
                        return false;
                    }
                    Stream ms = new MemoryStream(ta.bytes);
                    br = new BinaryReader(ms);
					// 流可以定位
					if (!br.BaseStream.CanSeek) {
						UnityEngine.Debug.LogError ("Cannot seek from " + fileName + " file!");
						return false;
					}
				}catch(IOException e){
					UnityEngine.Debug.LogError ("Cannot open " + fileName + " file!, e msg=" + e);
					return false;
				}
				// The reader is kept, so later Open calls reuse it until Close(false).
				_binaryReader = br;
			}
			return true;
		}

		public bool openWriteFile(string fileName)
		{
			if (_binaryWriter == null) {
				BinaryWriter bw;
				FileStream fs;
				try{
					fs = new FileStream (fileName, FileMode.Create, FileAccess.Write);
					bw = new BinaryWriter (fs);
					// 流可以定位
					if (!bw.BaseStream.CanSeek) {
						UnityEngine.Debug.LogError ("Cannot seek from " + fileName + " file!");
						return false;
					}
				}catch(IOException e){
					UnityEngine.Debug.LogError ("Cannot open " + fileName + " file!, e msg=" + e);
					return false;
				}
				_binaryWriter = bw;
				int offset = writeSig (bw);

				// Level 1's record starts right after the one-byte signature, at offset 1; write
				// chains every later offset from this one.
				_levelOffset [LevelLoaderBin.LevelInfo.min_level] = offset;
			}
			return true;
		}

		public LevelInfo read(int levelName)
		{
			BinaryReader br = _binaryReader;
			int offset;
			// A missing level reads as offset 0, which is rejected for any level above 1 because
			// no record can start at 0.
			_levelOffset.TryGetValue (levelName, out offset);
			if (_levelOffset.Count == 0
				|| (levelName > LevelInfo.min_level && offset == 0)) {
				UnityEngine.Debug.LogError ("read byte error,because offset invalid!");
				return null;
			}

			LevelInfo lInfo = null;
			try{
				// 是否支持读写的标志
				bool s = this.supportsFile(br);
				if (!s)
				{
					UnityEngine.Debug.LogError ("Can't parse file header!");
					return null;
				}

				// supportsFile left the stream just after the signature; this seek moves it to the
				// record.
				br.BaseStream.Seek (offset, SeekOrigin.Begin);
				// The id and version passed here are replaced by readLevelInfo.
				lInfo = new LevelInfo (LevelInfo.min_level,LevelInfo.cur_version);
				//lInfo 小关卡信息
				lInfo.readLevelInfo (br);

			}catch(IOException e){
				UnityEngine.Debug.LogError ("Cannot read from " + getLevelDataFilePath(false,null) + " file!, e msg=" + e);
				return null;
			}

			return lInfo;
		}

		public bool write(LevelInfo levelContent)
		{
            BinaryWriter bw = _binaryWriter;

            if (bw == null)
            {
                UnityEngine.Debug.LogError(" Cannot write file BinaryWriter is null!");
                return false;
            }
            int written = levelContent.writeLevelInfo (bw);
			// The next level starts where this record ends: level 1 at offset 1 writing 200 bytes
			// puts level 2 at 201. Levels must therefore be written in order from 1, each with its
			// own offset already in the table.
			int levelName = levelContent.id  +1;
            _levelOffset[levelName] = written + _levelOffset[levelContent.id];

            return true;
		}

		/// <summary>
		/// 先读文件尾,获得记录的关卡位置
		/// </summary>
		public bool readRecordedLevelPos()
		{
			if (_levelOffset.Count != 0) {
				return true;
			}
			BinaryReader br = _binaryReader;
			if (br == null) {
				UnityEngine.Debug.LogError ("read byte error,because offset invalid!");
				return false;
			}
			const int flagCheckLength = 4;
			int readLength = flagCheckLength;
			// The last int of the file is the trailer's byte length, 8 per pair.
			br.BaseStream.Seek (-readLength, SeekOrigin.End);
			int endPosFlag = br.ReadInt32 ();
			readLength += flagCheckLength;
			if (endPosFlag <= 0) {
				UnityEngine.Debug.LogError ("read byte error,because end flag invalid!");
				return false;
			}

			long curReadPos  = br.BaseStream.Position;
			// Walks the pairs backwards from the end. Each pair was written as name then offset,
			// so the offset is read first; a length of 24 gives three pairs.
			while(curReadPos > 0 && endPosFlag > 0)
			{
				br.BaseStream.Seek (-readLength, SeekOrigin.End);
				int offset = br.ReadInt32 ();
				readLength += flagCheckLength;
				br.BaseStream.Seek (-readLength, SeekOrigin.End);
				int levelName = br.ReadInt32 ();
				readLength += flagCheckLength;

				_levelOffset[levelName] = offset;

				endPosFlag -= 8;
				curReadPos  = br.BaseStream.Position;
			}
			// Rewinds so the next read starts at the beginning of the file.
			br.BaseStream.Seek (0, SeekOrigin.Begin);
			return true;
		}

		/// <summary>
		/// 记录关卡的位置信息
		/// </summary>
		/// <param name="max">Max.</param>
		public bool recordLevelPos(int max)
		{
            BinaryWriter bw = _binaryWriter;
            // Needs at least level 1's offset, which is set when the writer is opened.
            if (bw == null || _levelOffset.Count ==0)
            {
                UnityEngine.Debug.LogError(" Cannot write file BinaryWriter is null!");
                return false;
            }
            int length = 0;
			// Pairs are written in the dictionary's enumeration order and stop at the first level
			// above max; the length written after them lets readRecordedLevelPos find them from
			// the end.
			foreach (var pair in _levelOffset) {
				int name = pair.Key;
				if (name > max) {
					break;
				}
				int offset = pair.Value;
				bw.Write (name);
				bw.Write (offset);
				length += 8;
			}

			bw.Write (length);
			return true;
		}

		/// <summary>
		/// 构建格子数据
		/// </summary>
		/// <param name="levelInfo">Level info.</param>
		private void parseBubble(LevelInfo levelInfo)
		{
			// Each grid cell becomes one bubble, with its y negated.
			foreach (LevelInfo.Graph graph in levelInfo.level.graphList) {
				LevelDefinition.BubbleDefinition bubble = new LevelDefinition.BubbleDefinition ();
				bubble.color = graph.color;
				bubble.type = graph.type;
                bubble.pos = new Vector2Int(graph.x, -graph.y);
                // 格子的属性标记
                bubble.attr = graph.attr.attrMask;
                levelDefinition.bubbleList.Add (bubble);
			}
		}

		private Vector2Int[] reviseDragonPos(LevelInfo lf)
		{
			List<Vector2Int> list = new List<Vector2Int> ();
			List<Vector2Int> arr = lf.level.dragonList;
			foreach (Vector2Int pos in arr)
			{
				list.Add(new Vector2Int (pos.x, -pos.y));
			}
			return list.ToArray();
		}

		/// <summary>
		/// 加载某一关
		/// </summary>
		/// <returns><c>true</c>, if level was loaded, <c>false</c> otherwise.</returns>
		/// <param name="levelName">Level name.</param>
		public override bool loadLevel(int levelName)
		{
			// Opens the reader if needed; it stays open and is reused by later loads.
			bool success = Open (false, null);
			if (!success)
			{
				return false;
			}
			//关卡配置数据
			levelDefinition = new LevelDefinition ();
			// 大关卡信息
			LevelInfo lf = null;
			try{
				// 记录的小关卡位置
				bool readSuccess = readRecordedLevelPos ();
				if (readSuccess) {
					//读取关卡
					 lf = read(levelName);
				}
			}catch(IOException e){
				UnityEngine.Debug.LogError ("Cannot read from " + levelName + " level file!, e msg=" + e);
				lf = null;
			}finally{
			}

			// Every read failure, in the trailer or in the record, ends here.
			if (lf == null) {
				UnityEngine.Debug.LogError ("Cannot read from " + levelName + " level file!");
				return false;
			}

			//原数据
			int id = lf.id;
			// The stored id must equal the requested number, which catches an offset that points
			// at another level's record.
			if (id != levelName) {
				UnityEngine.Debug.LogError ("load level fail, id with levelname is not match");
				return false;
			}
			levelDefinition.levelIndex = levelName;
			// 随机颜色数量
			levelDefinition.randomColors = lf.level.randomColors;
			levelDefinition.usedColors = lf.level.fixedColors.ToArray();
			levelDefinition.tutorialDialogId = lf.level.tutorialDialogId;
			levelDefinition.plotDialogId = lf.level.plotDialogId;
			levelDefinition.starLevel = lf.level.starLevel;
			levelDefinition.gearsList = lf.level.gearsList;
			levelDefinition.ringPosList = lf.level.ringPosList;
			parseBubble (lf);

            string curMode = lf.level.mode;
            //1110 添加游戏模式
            switch (curMode)
            {
                case "wheel":
					//老奇怪机关
                    Vector2Int pivot = lf.level.graphPivot;
                    levelDefinition.pivotPoint = new Vector2Int(pivot.x, -pivot.y);
                    levelDefinition.gameMode = LevelDefinition.GameMode.WHEEL;
                    break;
                case "hit":
					//打矿山模式
					levelDefinition.grid6ConvexPos = reviseDragonPos(lf);
                    levelDefinition.gameMode = LevelDefinition.GameMode.HIT;
                    break;
                case "classic":
					//传统模式
                    levelDefinition.gameMode = LevelDefinition.GameMode.CLASSIC;
                    break;
                case "save":
					//拯救小兽模式
                    levelDefinition.targetCount = lf.level.targetCount;
                    levelDefinition.gameMode = LevelDefinition.GameMode.SAVE;
                    break;
                default:
                    UnityEngine.Debug.LogError("load Level fail game mode prease fail!");
                    break;
            }

			levelDefinition.queue = lf.level.queue;
			levelDefinition.roofPositionY = 0;
			// 防止出错
			levelDefinition.randomColors = Mathf.Clamp(levelDefinition.randomColors, 1, 9);
			return true;
		}
			
		private bool supportsFile(BinaryReader br)
		{
			br.BaseStream.Seek (0, SeekOrigin.Begin);
			byte sig = br.ReadByte ();
			// The signature is the single backtick byte that writeSig writes.
			bool ret  = (sig == '`');

			return ret;
		}

		private int writeSig(BinaryWriter bw)
		{
			int written = 0;

			byte sig = (byte)'`';
			bw.Write (sig);
			// Marshal.SizeOf of a byte is 1, so this returns 1.
			written += Marshal.SizeOf (sig);

			return  written;
		}

		/// <summary>
		/// One level record: id and version as ints, then the Level body. The write methods return
		/// their byte counts so that write can chain offsets.
		/// </summary>
		public class LevelInfo
		{
			//用于寻找当前关卡位置
			public const int min_level = 1;
			//当前版本号
			public const int cur_version = 1;
			//用于记录偏移
			public int id;
			public Level level;
			//当前版本号
			public int version = 1;

			public LevelInfo() { }

			/// <summary>
			/// levelName becomes id, the number used as the offset key.
			/// </summary>
			public LevelInfo(int levelName = 1,int v = LevelInfo.cur_version) {
				this.id = levelName;
				this.version = v;
			}
			/// <summary>
			/// 读写一个关卡
			/// </summary>
			/// <returns>The level info.</returns>
			/// <param name="bw">Bw.</param>
			public int writeLevelInfo(BinaryWriter bw)
			{
				int written = 0;

				bw.Write(id);
				written += 4;

				bw.Write(version);
				written += 4;

				written += level.writeLevel (bw);

				return written;
			}

			public void readLevelInfo(BinaryReader br)
			{
				try{

					id = br.ReadInt32 ();
					//版本号
					version = br.ReadInt32 ();
					level = new Level ();
					level.readLevel (br);
				}catch(IOException e){
					UnityEngine.Debug.LogError(e.Message);
					// Rethrown after logging, so read's catch still sees it.
					throw;
				}

			}

			/// <summary>
			/// 关卡数据
			/// </summary>
			public class Level
			{
				/// <summary>
				/// 所有随机颜色球的数量
				/// </summary>
				public int queue = 0;
				public int randomColors;
				public int tutorialDialogId;
				public int plotDialogId;
				public int targetCount =0;
				public string mode = null;
				public Vector2Int graphPivot;
				public int[] starLevel;
				public List<Vector2Int>[] gearsList;
				public List<Vector2Int>[] ringPosList;
				public List<int> fixedColors;
				public List<Vector2Int> dragonList;
				public List<Graph> graphList;
				public  Level(){ }

				public Level(int q,int r,string mode,Vector2Int pos,int targetCount,int[] starLevel)
				{
					this.queue = q;
					
					this.randomColors = r;
					this.mode = mode;
					this.graphPivot = pos;
					this.targetCount = targetCount;
					this.starLevel = starLevel;
				}

				private List<Graph> readGraphList(BinaryReader br)
				{
					int length = br.ReadInt32 ();
					// The count comes from the file; a count of 0 gives an empty list.
					List<Graph> list = new List<Graph> (length);
					for(int i =0;i< length;++i)
					{
						Graph gh = new Graph ();
						gh.readGraph (br);
						list.Add (gh);
					}
					return list;
				}

				private List<Vector2Int> readDragonList(BinaryReader br)
				{
					int length = br.ReadInt32 ();
					List<Vector2Int> list = new List<Vector2Int> ();
					for(int i =0  ;i< length;++i)
					{
						int x = br.ReadInt32 ();
						int y = br.ReadInt32 ();
						Vector2Int pos = new Vector2Int (x, y);
						list.Add (pos);
					}
					return list;
				}

				private int writeGraphList(BinaryWriter bw)
				{
					int written = 0;
					int length = graphList.Count;
					bw.Write (length);
					written +=4;
					for(int i =0;i< length;++i)
					{
						written += graphList[i].writeGraph (bw);
					}
					return written;
				}

				private int writeDragonList(BinaryWriter bw)
				{
					int written = 0;
					int length = dragonList.Count;
					bw.Write (length);
					written +=4;
					for(int i =0;i< length;++i)
					{
						int x = dragonList [i].x;
						int y = dragonList [i].y;
						bw.Write (x);
						written +=4;
						bw.Write (y);
						written +=4;
					}
					return written;
				}

				private List<int> readFixedColor(BinaryReader br)
				{
					int length = br.ReadInt32 ();
					List<int> list = new List<int> ();
					for(int i =0  ;i< length;++i)
					{
						int color = br.ReadInt32 ();
						list.Add (color);
					}
					return list;
				}

				private List<Vector2Int>[] readGears(BinaryReader br)
				{
					int length = br.ReadInt32 ();
					// Layout is a list count, then for each list a point count and its x, row int
					// pairs.
					List<Vector2Int>[] arr = new List<Vector2Int>[length];
					for(int i =0  ;i< length;++i)
					{
						List<Vector2Int> list = new List<Vector2Int> ();
						int subLength = br.ReadInt32 ();
						for(int j = 0;j < subLength;++j)
						{
							int x = br.ReadInt32 ();
							int row = br.ReadInt32 ();
							// 不知道为什么y变为相反数了, 
							Vector2Int pos = new Vector2Int (x,-row);
							list.Add (pos);
						}
						arr [i] = list;
					}
					return arr;
				}

				private int writeGears(BinaryWriter bw)
				{
					return writeListArray (bw, gearsList);
				}

				private int writeListArray(BinaryWriter bw,List<Vector2Int>[] array)
				{
					int written = 0;
					int length = array.Length;
					bw.Write (length);
					written +=4;
					foreach (List<Vector2Int> list in array) {
						int subLength = list.Count;
						bw.Write (subLength);
						written +=4;
						for(int i = 0;i < subLength;++i)
						{
							int x = list [i].x;
							int y = list [i].y;
							bw.Write (x);
							written +=4;
							bw.Write (y);
							written +=4;
						}
					}
					return written;
				}

				private List<Vector2Int>[] readRingPos(BinaryReader br)
				{
					// Ring positions use the gears layout, including the negated row.
					return readGears (br);
				}

				private int writeRingPos(BinaryWriter bw)
				{
					return writeListArray (bw, ringPosList);
				}

				private int[] readStarLevel(BinaryReader br)
				{
					// Exactly three star values are read, with no count before them, so starLevel
					// must hold three values when it is written.
					int[] arr = new int[3];
					for(int i = 0; i < arr.Length; ++i)
					{
						arr [i] = br.ReadInt32 ();
					}
					return arr;
				}

				private int writeFixedColors(BinaryWriter bw)
				{
					int written = 0;
					int length = fixedColors.Count;
					bw.Write (length);
					written +=4;
					for(int i = 0;i < length; ++i)
					{
						bw.Write (fixedColors[i]);
						written +=4;
					}
					return written;
				}

				private int writeStarLevel(BinaryWriter bw)
				{
					int written = 0;
					foreach (int star in starLevel) {
						bw.Write (star);
						written +=4;
					}
					return written;
				}

				public void readLevel(BinaryReader br)
				{
					queue = br.ReadInt32 ();
					randomColors = br.ReadInt32 ();
					tutorialDialogId = br.ReadInt32 ();
					plotDialogId = br.ReadInt32 ();
					targetCount = br.ReadInt32 ();
					// ReadString reads the length-prefixed string that BinaryWriter.Write(string)
					// produces.
					mode = br.ReadString ();
					int x = br.ReadInt32 ();
					int row = br.ReadInt32 ();
					// Stored as read; loadLevel negates y for wheel mode.
					graphPivot = new Vector2Int (x,row);
					
					starLevel = readStarLevel (br);
					gearsList = readGears (br);
					ringPosList = readRingPos (br);
					fixedColors = readFixedColor (br);
					dragonList = readDragonList (br);

					graphList = readGraphList (br);
				}

				public int writeLevel(BinaryWriter bw)
				{
					int written = 0;
					bw.Write (queue);
					written += 4;
					bw.Write (randomColors);
					written += 4;
					bw.Write (tutorialDialogId);
					written += 4;
					bw.Write (plotDialogId);
					written += 4;
					bw.Write (targetCount);
					written += 4;

					bw.Write (mode);
					// Counts one length-prefix byte plus one byte per character, which matches
					// BinaryWriter's output for ASCII strings shorter than 128 characters.
					written += mode.Length +1;

					bw.Write (graphPivot.x);
					written += 4;
					bw.Write (graphPivot.y);
					written += 4;

					written += writeStarLevel (bw);
					written += writeGears (bw);
					written += writeRingPos (bw);
					written += writeFixedColors (bw);
					written += writeDragonList (bw);
					written += writeGraphList (bw);
					return written;
				}
			}

			public class Graph
			{
				public int x;
				public int y;
				public int color;
				public int type;
				public Attribute attr;

				public Graph(){
					x = 0;
					y = 0;
					color = 0;
					type = 0;
				}

				public Graph(int x,int y, int color, int type)
				{
					this.x = x;
					this.y = y;
					this.color = color;
					this.type = type;
				}

				/// <summary>
				/// Five ints per cell: x, y, color, type, then the attribute mask.
				/// </summary>
				public void readGraph(BinaryReader br)
				{
					x = br.ReadInt32 ();
					y = br.ReadInt32 ();
					color = br.ReadInt32 ();
					type = br.ReadInt32 ();
					attr = new Attribute ();
					attr.readAttrbute (br);
				}

				public int writeGraph(BinaryWriter bw)
				{
					int written = 0;
					bw.Write (x);
					written += 4;
					bw.Write (y);
					written += 4;
					bw.Write (color);
					written += 4;
					bw.Write (type);
					written += 4;

					written += attr.writeAttrbute (bw);
					return written;
				}

				public class Attribute
				{
					/// <summary>
					/// Bit flags that parseBubble copies into bubble.attr.
					/// </summary>
					public int attrMask;

					public Attribute() { }

					public void readAttrbute(BinaryReader br)
					{
						attrMask = br.ReadInt32 ();

					}

					public int writeAttrbute(BinaryWriter bw)
					{
						int written = 0;
						bw.Write (attrMask);
						written += 4;

						return written;
					}
				}
			}
		}
	}
}
