/*
 * Picks, loads and tracks the one current tutorial for a level. Each level's tutorial is recorded
 * in PlayerPrefs as done as soon as it is loaded, so it is handed out at most once per level.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class TutorialManager : MonoBehaviour
	{
		public static TutorialManager Instance;
		public BaseTutorial m_curTutorial { get; protected set; }
		private void Awake()
		{
			// A second manager logs an error and keeps the first as Instance.
			if (Instance != null)
			{
				Debug.LogError ("bug");
				return;
			}
			Instance = this;
		}

		private BaseTutorial LoadTutorialByType(TutorialType type)
		{
			// The prefab is loaded from Resources under the tutorial type's enum name.
			var prefab = Resources.Load<GameObject> ("GamePlay/Tutorials/" + type.ToString ());
			var go = GameObject.Instantiate (prefab);
			m_curTutorial = go.GetComponent<BaseTutorial>();
			m_curTutorial.Initialize ();
			m_curTutorial.transform.SetParent (this.transform, false);
			// Completion destroys the tutorial object and clears m_curTutorial only if it still
			// refers to that same object.
			m_curTutorial.m_onCompleteEvent += () => 
			{
				GameObject.Destroy (go);
				if (m_curTutorial != null && m_curTutorial.gameObject == go)
					m_curTutorial = null;
			};
			m_curTutorial.m_levelIndex = PlaySceneSettings.Instance.levelIndex;
			// The tutorial starts inactive; ShowTutorial activates it.
			m_curTutorial.gameObject.SetActive(false);

			return m_curTutorial;
		}

		public BaseTutorial GetTutorialByLevel(int levelIndex)
		{
			TutorialType tutorialType;
			switch (levelIndex) {
			case 13:
			case 11:
			case 12:
			case 10:
			case 16:
			case 14:
			case 15:
	        case 5:
				tutorialType = TutorialType.Inventory;
				break;
			case 1:
				tutorialType = TutorialType.FirstStart;
				break;
			default:
				return null;
			}

			// A loaded tutorial of the same type is returned before the completion flag is
			// checked, so repeated calls get the same instance.
			if (m_curTutorial != null && m_curTutorial.Type == tutorialType)
				return m_curTutorial;

			if (IsTutorialComplete (levelIndex) == true)
				return null;

			// Marked done before it is shown, so quitting mid-tutorial still keeps it from showing
			// again.
			SetTutorialComplete (levelIndex);
			return LoadTutorialByType(tutorialType);
		}

		public void SetTutorialComplete(int levelIndex)
		{
			PlayerPrefs.SetInt ("Tutorial_" + levelIndex, 1);
		}

		public bool IsTutorialComplete(int levelIndex)
		{
			if (PlayerPrefs.GetInt ("Tutorial_" + levelIndex, 0) == 0)
				return false;

			return true;
		}

		public void StopAllTutorials()
		{
			if (m_curTutorial != null)
				m_curTutorial.StopTutorial ();
		}
	}
}
