/*
 * Saves per-level progress as JSON in the store file given by LevelManagerService. One record list
 * is cached after its first read, and sync or remove change that cache. Each change optionally
 * rewrites the whole file through a temporary file that is then moved over the store. Loading
 * copies every saved entry into the manager's level statuses. A missing or empty file is replaced
 * at once by an empty version-1 record.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;
using DestSDKUtils;

namespace SolneDex.Bubble {
	public class LevelUserInfoJson {

		private LevelManagerService _levelManager;

		/// <summary>
		/// This stays null until a load, sync or remove first reads the file. Every later change
		/// goes to this cached instance.
		/// </summary>
		private LevelUserInfo _levelUserInfo;

		public LevelUserInfoJson(LevelManagerService lm) {
			_levelManager = lm;
		}
		
		private bool parsePerLevelData(LevelUserInfo levelUserInfo) {
			// Also returns false for a freshly created empty record, even though the file was read
			// or created successfully.
			if ( levelUserInfo == null || levelUserInfo.getUserInfoCount() == 0) {
				return false;
			}

			levelUserInfo.readUserInfo(_levelManager);

			return true;
		}

		/// <summary>
		/// Has no effect until the record has been read; the new version is saved only on the next
		/// write.
		/// </summary>
		public void setVersion(int v) {
			if ( _levelUserInfo != null ) {
				_levelUserInfo.version = v;
			}
		}

		public bool removeDataToFile(int levelName, bool needWrite) {
			bool _return = false;
			
			// Loads lazily on first use. The loader builds a fresh record when the file is missing
			// or empty.
			if ( _levelUserInfo == null ) {
				string fileName = _levelManager.getStoreFile();
				_levelUserInfo  = getLevelUserInfoFromFile(fileName);

				if ( _levelUserInfo == null ) {
					Debug.LogError("removeDataToFile :: need reopen file to read content!");
				}
			}

			LevelUserInfo levelUserInfo = _levelUserInfo;

			// The file is rewritten only when an entry was actually removed. Removing an unknown
			// level returns false and leaves the file untouched.
			_return = levelUserInfo.removeUserInfo(levelName);

			if ( needWrite ) {
				if ( _return ) {
					string contents = levelUserInfo.toSerialize();
					writeFile(contents);
				}
			}

			return _return;
		}

		public bool syncDataToFile(LevelStatus lstatus, bool needWrite) {
			if ( _levelUserInfo == null ) {
				string fileName = _levelManager.getStoreFile();
				_levelUserInfo  = getLevelUserInfoFromFile(fileName);

				if ( _levelUserInfo == null ) {
					Debug.LogError("syncDataToFile :: need reopen file to read content!");
				}
			}

			LevelUserInfo levelUserInfo = _levelUserInfo;

			// This adds or updates the entry and always reports true. With needWrite false, the
			// change stays in memory until a later call writes.
			levelUserInfo.modifyUserInfo(lstatus);

			if ( needWrite ) {
				string contents = levelUserInfo.toSerialize();
				writeFile(contents);
			}
			return true;
		}

		public bool loadLevelUserInfo() {
			string fileName = _levelManager.getStoreFile();

			// Reloading replaces the cached record, so in-memory changes that were never written
			// are dropped.
			_levelUserInfo = getLevelUserInfoFromFile(fileName);
			if ( _levelUserInfo == null ) {
				Debug.LogError("loadLevelUserInfo :: need reopen file to read content!");
			}

			return parsePerLevelData(_levelUserInfo);
		}

		private LevelUserInfo getLevelUserInfoFromFile(string fullPath) {
			string serializedContents = null;

			bool isValid = File.Exists(fullPath);
			if ( isValid ) {
				StreamReader reader = new StreamReader(fullPath);
				using ( reader ) {
					serializedContents = reader.ReadToEnd();
					reader.Close();
				}
			}

			// 1. error
			if ( serializedContents == null || serializedContents.Length == 0 ) {
				// A missing or empty file gets an empty version-1 record. It is cached and written
				// immediately, so the store file exists afterwards.
				_levelUserInfo = new LevelUserInfo(1);

				writeFile( _levelUserInfo.toSerialize());

				return _levelUserInfo;
			}

			// Blank text or a JSON null holds no progress, so it reads as an empty record list.
			return LevelUserInfo.deserializeToObj(serializedContents) ?? new LevelUserInfo(1);
		}
		
		 private void writeFile(string contents) {
            string fileName = _levelManager.getStoreFile();
            string tempName = fileName + ".tmp";
            
            // The content goes to a side file first, so a failed write keeps the previous save.
            bool isok = GameUtil.WriteFile(tempName, contents);
            // If the temporary write fails, the store file keeps its previous content.
            if (!isok) {
				Debug.LogError("write  content to " + _levelManager.getStoreFile() + "error!!");
				return;
            }
            tryToDelete(fileName);
            // The move overwrites the target, so the store is replaced even when the delete above
            // did not succeed.
            File.Move(tempName, fileName, true);
        }
        
        /// <summary>
        /// Returns false when the file is absent or deleting it raises an IOException. Other
        /// exceptions propagate.
        /// </summary>
        private bool tryToDelete(string f) {
            if (!File.Exists(f)) {
                return false;
            }
            try {
                File.Delete(f);
                return true;
            }
            catch (IOException e) {
				Debug.LogError("could not delete " + _levelManager.getStoreFile() + "error!! e=" + e.Message);

            }
            
            return false;
        }

		/*内部类USerInfo*/
		public class LevelUserInfo {
			// 版本号
			public int version;
			// 关卡信息
			public List<UserInfo> userInfo;

			/// <summary>
			/// Holds one entry per level, keyed by the level name, with the level's scores, stars
			/// and lock state.
			/// </summary>
			public class UserInfo {
                // 关卡ID
				public int id;
                // 关卡信息
				public UserInfoItem userInfoItem;
				public class UserInfoItem {
                    // 上次得分
					public int lastScore;
					// 该局最高分
					public int bestScore;
					// 本关卡使用最少步数获得的星星数
					public int stars;
					// 关卡是否被锁
					public bool isLocked;

                    // 自动创建。。
					public UserInfoItem() { }

                    // 读取用的构造方法
					public UserInfoItem(LevelStatus ls) {
						lastScore = ls.lastScore;
						bestScore = ls.bestScore;
						isLocked = ls.isLocked;
						stars = ls.stars;
					}

					public void changeValue(LevelStatus ls) {
						lastScore = ls.lastScore;
						bestScore = ls.bestScore;
						isLocked = ls.isLocked;
						stars = ls.stars;
					}
				}

                // 自动创建。。
				public UserInfo() { }
                // 读取用的构造方法
				public UserInfo(LevelStatus ls) {
                    // 关卡名作为关卡的id
					id = ls.levelName;
                    // 创建关卡信息
					userInfoItem = new LevelUserInfoJson.LevelUserInfo.UserInfo.UserInfoItem(ls);
				}

				public void changeUserInfoItem(LevelStatus ls) {
					userInfoItem.changeValue(ls);
				}

                // 拷贝关卡信息
				public void copy(ref LevelStatus ls) {
					// The saved values are written into the LevelStatus passed by reference;
					// nothing is copied when the item is missing.
					if ( userInfoItem == null ) {
						Debug.LogError("copy fail userInfoItem is null!");
						return;
					}

					ls.lastScore = userInfoItem.lastScore;
					ls.isLocked  = userInfoItem.isLocked;
					ls.bestScore = userInfoItem.bestScore;
					ls.stars     = userInfoItem.stars;
				}
			}

			// 自动创建。。
			public LevelUserInfo() { }

			public LevelUserInfo(int v) {
				version = v;
				userInfo = new List<UserInfo>();
			}

            // 读取當前UserInfo对应关卡对应的LevelStatus的信息
            // 包括通过情况，得分和星星数量
            // 在LevelUserInfoJson::parsePerLevelData()中被调用
			public void readUserInfo(LevelManagerService lm) {
				foreach (UserInfo uItem in userInfo) {
                    // 获取该UserInfos所对应的LevelStatus
					int  id = uItem.id;
					// Each saved id is looked up in the manager so its status receives the stored
					// values.
					LevelStatus ls = lm.getLevelStatus(id);

                    // 读取当前UserInfo对应关卡对应的LevelStatus的信息
					uItem.copy(ref ls);
				}
			}

			public int getUserInfoCount() {
				return userInfo.Count;
			}

			//ready to save
			public void modifyUserInfo(LevelStatus ls) {
				
				UserInfo _userInfoItem = null;
				bool _exist = false;
				
				int id = ls.levelName;
				
				// Searches by id, first match only. If level 7 already has an entry, its values
				// are overwritten; otherwise a new entry is appended.
				foreach (UserInfo uItem in userInfo) {
					if ( uItem.id == id) {
						_exist = true;
						_userInfoItem = uItem;
						break;
					}
				}
				
				if ( !_exist ) { //add
					UserInfo ui = new UserInfo(ls);
					userInfo.Add(ui);
				}
				else { // modify
					_userInfoItem.changeUserInfoItem(ls);
				}
			}

            // 移除指定id的user data
			public bool removeUserInfo(int id) {
			
				foreach (UserInfo uItem in userInfo) {
					if ( uItem.id == id) {

						// Returning right after Remove ends the foreach before the enumerator
						// advances, which would throw once the list has changed.
						userInfo.Remove(uItem);//直觉问题直接移除。这里有foreach
						return true;
					}
				}	

				return false;
			}

			// 保存关卡信息
			public string toSerialize() {
				// Public fields serialize in declaration order, for example
				// {"version":1,"userInfo":[{"id":3,"userInfoItem":{"lastScore":120,"bestScore":300,"stars":2,"isLocked":false}}]}.
				return JsonConvert.SerializeObject(this);

			}

            // 从字符串中读取关卡信息
			public static LevelUserInfo deserializeToObj(string serializedContents) {
				return JsonConvert.DeserializeObject<LevelUserInfo>(serializedContents);
			}
		}

	}
}
