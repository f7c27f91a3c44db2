/*
 * Holds the panel's dialog animation and makes inactive copies of the panel under the same parent,
 * at the same world position and local scale, returning the copy's DialogPanel component.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class DialogPanel : MonoBehaviour
    {
        public UIDialogAnim dialogAnim;

        public DialogPanel clone()
        {
            GameObject cloned = GameObject.Instantiate(gameObject);
            cloned.SetActive(false);
            cloned.transform.SetParent(gameObject.transform.parent, false);
            cloned.transform.position = gameObject.transform.position;
            cloned.transform.localScale = gameObject.transform.localScale;
            return cloned.GetComponent<DialogPanel>();
        }
    }
}
