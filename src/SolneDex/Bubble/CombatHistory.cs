/*
 * Keeps a rolling history of the latest combat results (level, result, time used) in memory,
 * capped at MAX_COMBAT_RESULT entries, with the oldest entry dropped first. OnInit replaces the
 * list with the contents of a JSON file under the persistent data path, and WriteToFile writes the
 * whole list back to that file. AddCombatInfo only changes memory, so a result is stored on disk
 * only after a later WriteToFile call. GetContinueResult and HasContinueResult both scan from the
 * newest entry backward to measure a streak of one result, and can skip entries of a second
 * result.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace SolneDex.Bubble
{
    public class CombatHistory
    {

        public enum ResultType
        {
            None,
            Victory,
            Lose,
            Surrent,
        }
        public class CombatInfo
        {
            public int levelName;
            public ResultType result;
            public int usedTime;
        }
        /// <summary>
        /// With the cap of 8, adding a ninth result removes the entry at index 0, so the count
        /// stays at 8.
        /// </summary>
        public static readonly int MAX_COMBAT_RESULT = 8;

        /// <summary>
        /// Ordered oldest first and newest last; the streak queries rely on this order.
        /// </summary>
        private List<CombatInfo> _combatInfoList = new List<CombatInfo>(MAX_COMBAT_RESULT);
        /// <summary>
        /// Returns the live list itself, so callers that change it change the stored history.
        /// </summary>
        public List<CombatInfo> m_combatInfoList { get { return _combatInfoList; } }
        public void OnInit()
        {
            ReadFromFile();
        }
        public void AddCombatInfo(int levelName, ResultType result, int usedTime)
        {
            var combatInfo = new CombatInfo
            {
                levelName = levelName,
                result = result,
                usedTime = usedTime
            };
            // The oldest entry is removed before the append, so the newest entry is always last.
            if (_combatInfoList.Count >= MAX_COMBAT_RESULT)
            {
                _combatInfoList.RemoveAt(0);
            }
            _combatInfoList.Add(combatInfo);
        }
        /// <summary>
        /// Counts matching results from the newest entry backward, skips ignoreResult entries, and
        /// stops at the first other result or when the count reaches max. Example, oldest to newest
        /// [Victory, Lose, Victory, None, Victory], asking for Victory with None ignored: newest
        /// gives 1, None is skipped, the next Victory gives 2, Lose stops the scan, so the result
        /// is 2. The default ignoreResult is None, so None entries are skipped unless another value
        /// is passed.
        /// </summary>
        public int GetContinueResult(ResultType result, int max = 3, ResultType ignoreResult = ResultType.None)
        {
            int comboCounter = 0;//计数器
            for (int i = _combatInfoList.Count - 1; i >= 0; i--)
            {
                var combatInfo = _combatInfoList[i];
                if (combatInfo.result == ignoreResult) continue;//跳过比赛
                if (combatInfo.result != result) break;//出现非目标值，跳出
                comboCounter++;
                if (comboCounter >= max) break;
            }
            return comboCounter;
        }
        /// <summary>
        /// Counts time down once per matching result, using the same scan as GetContinueResult, and
        /// returns true once it reaches zero. Example: time 2 with the two newest entries Lose
        /// gives true. A time of zero or less returns true even on an empty list.
        /// </summary>
        public bool HasContinueResult(ResultType result, int time, ResultType ignoreResult = ResultType.None)
        {
            for (int i = _combatInfoList.Count - 1; i >= 0; i--)
            {
                var combatInfo = _combatInfoList[i];
                if (combatInfo.result == ignoreResult) continue;//跳过比赛
                if (combatInfo.result != result) break;//出现非目标值，跳出
                time--;
                if (time <= 0) break;
            }
            return time <= 0;
        }

        public string GetFileFullPath()
        {
            // The file keeps the .bin name but holds JSON text written by WriteToFile.
            string fullName = Path.Combine(Application.persistentDataPath, "CombatInfo.bin");
            return fullName;
        }
        public void ReadFromFile()
        {
            // Clearing first means a missing or unreadable file leaves the history empty.
            _combatInfoList.Clear();
            try
            {
                var fileFullPath = GetFileFullPath();
                if (!File.Exists(fileFullPath))
                    return;
                string jsonStr = File.ReadAllText(fileFullPath);
                if (jsonStr == null)
                    return;
                var json = Newtonsoft.Json.Linq.JObject.Parse(jsonStr);
                if (json == null)
                    return;
                // Expects {"data":[{"r":result,"l":level,"u":time},...]}. If "data" is missing or
                // is not an array, the null result throws on Count and the catch below logs a
                // warning. Entries read before an exception stay in the list.
                var jsonArray = json["data"] as Newtonsoft.Json.Linq.JArray;
                if (jsonArray.Count == 0)
                    return;
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    var j = jsonArray[i];
                    // The stored int is cast to ResultType without a range check.
                    ResultType result = (ResultType)(int)j["r"];
                    int levelName = (int)j["l"];
                    int time = (int)j["u"];
                    _combatInfoList.Add(new CombatInfo
                    {
                        levelName = levelName,
                        result = result,
                        usedTime = time
                    });
                }
            }
            catch (System.Exception)
            {
                //当前没有文件
                Debug.LogWarning("read combat file fail");
            }
            finally
            {
            }
        }
        /// <summary>
        /// Rebuilds the whole list in the format that ReadFromFile expects and replaces the file.
        /// There is no catch here, so IO exceptions reach the caller.
        /// </summary>
        public void WriteToFile()
        {
            try
            {
                var json = new Newtonsoft.Json.Linq.JObject();
                var jsonArray = new Newtonsoft.Json.Linq.JArray();
                for (int i = 0; i < _combatInfoList.Count; i++)
                {
                    var info = _combatInfoList[i];
                    var j = new Newtonsoft.Json.Linq.JObject();
                    j["r"] = (int)info.result;
                    j["l"] = info.levelName;
                    j["u"] = info.usedTime;
                    jsonArray.Add(j);
                }
                json["data"] = jsonArray;
                // The using blocks dispose the JSON writer and the stream, which flushes the text
                // to disk.
                using (StreamWriter sw = File.CreateText(GetFileFullPath()))
                using (Newtonsoft.Json.JsonTextWriter jw = new Newtonsoft.Json.JsonTextWriter(sw))
                {
                    json.WriteTo(jw);
                }

            }
            finally
            {
            }
        }



    }
}
