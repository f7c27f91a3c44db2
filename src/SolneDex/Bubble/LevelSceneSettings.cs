/*
 * Holds the level scene's settings, with an optional result of the last play. The result records
 * status, time, score, stars and level, and offers status checks.
 */
using UnityEngine;

namespace SolneDex.Bubble {
    public class LevelSceneSettings : SceneSettings {
		/// <summary>
		/// Null unless a caller supplies a finished play's result.
		/// </summary>
		public GamePlayResult gamePlayResult = null;
	}
	public class GamePlayResult
	{
		public GamePlayResultType playStatus;

		public float playTime;
		public int score;
		public int 	stars;
		public int   levelName;
		public bool isWin() {
			return playStatus == GamePlayResultType.Win;
		}

		public bool isLost() {
			return playStatus == GamePlayResultType.Lost;
		}

		public bool isSurrender() {
			return playStatus == GamePlayResultType.Surrender;
		}
	}
}
