/*
 * Holds inspector-assigned references to the dim layer, the status bar manager and the dialog
 * manager, and exposes them read-only to the rest of the assembly. The abstract decor base beside
 * it has an empty Awake and an empty Init.
 */
using UnityEngine;
using SolneDex.Bubble.Dialog;

namespace SolneDex.Bubble
{
    /// <summary>
    /// UIを装飾するコントローラー
    /// </summary>
    public abstract class UIViewDecor : MonoBehaviour
    {
        private void Awake()
        {
        }

        public void Init()
        {
        }
    }

    /// <summary>
    /// UIを装飾するコントローラー
    /// </summary>
    public class UiViewContainer : MonoBehaviour
    {
        /// <summary>
        /// These are set in the inspector. The internal getters below give read access without
        /// letting other classes reassign them.
        /// </summary>
        [SerializeField]
        private DimLayer _dimLayer;

        [SerializeField]
        private StatusBarManager _statusBarManager;

        [SerializeField]
        private DialogManager _dialogManager;

        internal DimLayer dimLayer { get { return _dimLayer; } }
        internal StatusBarManager statusBarManager { get { return _statusBarManager; } }
        internal DialogManager dialogManager { get { return _dialogManager; } }
    }
}
