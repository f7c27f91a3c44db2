using UnityEngine;
using DG.Tweening;
using SolneDex;

public class BackBtn : MonoBehaviour 
{
	/// <summary>
	/// Ignores the press while a scene change is running, so repeated taps load the menu only once.
	/// </summary>
	public void gotoBack()
	{
        SceneManagerService sceneMgr = SceneManagerService.Instance;
		// check if scene is transitioning or not
		if (sceneMgr.IsInSceneTransition)
			return;

        sceneMgr.LoadScene(SceneInfo.Type.MainMenu, null, 0.25f);
	}
}
