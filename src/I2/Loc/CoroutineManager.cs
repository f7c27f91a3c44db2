/*
 * Gives callers a lazily created MonoBehaviour to host coroutines. It lives on a GameObject that
 * is hidden and kept out of saved scenes.
 */
using UnityEngine;

namespace I2.Loc
{
	public class CoroutineManager : MonoBehaviour
	{
		static CoroutineManager mInstance;
		public static CoroutineManager pInstance{
			get{
				// Unity's null check is also true for a destroyed component, so a destroyed host
				// is recreated on the next access.
				if (mInstance == null)
				{
					GameObject go = new GameObject("GoogleTranslation");
					go.hideFlags |= HideFlags.HideAndDontSave;
					mInstance = go.AddComponent<CoroutineManager>();
				}
				return mInstance;
			}
		}
	}
}
