/*
 * Keeps a stack of open dialogs in a linked list whose last node is the one on screen, and drives
 * the dim layer and the dialog canvas raycaster from it. Show requests arrive as
 * OnShowDialogUIEvent. A dialog type already in the stack is moved to the top; otherwise a new one
 * is loaded from the prefabs manager, initialised and pushed. Each change pauses the old top,
 * resumes the new top and sets the dim from the top dialog's haveDim(). Dialogs close through
 * detachDialog, and when the stack empties the raycaster is switched off and
 * OnAllDialogDismissedEvent is published.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SolneDex.Bubble;

namespace SolneDex.Bubble.Dialog
{
    public class DialogManager : BaseGameService
    {
        [SerializeField]
        private DimLayer _dimlayer;
        internal DimLayer dimlayer { get { return _dimlayer; } }

        [SerializeField]
        private DialogPrefabsManager _prefabsManager;
        internal DialogPrefabsManager prefabsManager { get { return _prefabsManager; } }


        [SerializeField]
        private DialogPanel _dialogPanel;
        internal DialogPanel dialogPanel { get { return _dialogPanel; } }

        /// <summary>
        /// Turned on by every show request that carries dialog info, even if the dialog then fails
        /// to load. It is turned off at Init and when detachDialog empties the stack.
        /// </summary>
        [SerializeField]
        private GraphicRaycaster _dialogCanvasRaycaster;

        /// <summary>
        /// Filled lazily by syncStatusBarManager and otherwise left null.
        /// </summary>
        internal StatusBarManager statusbarManager { get; private set; }

        /// <summary>
        /// Ordered from bottom to top: Last is the visible dialog and earlier nodes are paused
        /// ones. A dialog type appears at most once, because a show request for an existing type
        /// reuses its node instead of adding another.
        /// </summary>
        private LinkedList<Dialog> dialogList = new LinkedList<Dialog>();

        public override int InitPriority
        {
            get
            {
                // Services are set up in ascending priority order, so this one starts after any
                // service in the same scene with a lower value.
                return 1;
            }
        }

        public override void OnFinishSetup()
        {
            // Init comes first so the subscriptions exist and the raycaster is off before the base
            // completion step runs.
            Init();
            base.OnFinishSetup();
        }

        #region public method
        private void Init()
        {
            dimlayer.Init();

            this.OnEvent<OnShowDialogUIEvent>().Subscribe(OnShowDialogEvenet);
            this.OnEvent<OnSetDimVisibleEvent>().Subscribe(OnSetDimVisible);
            
            // No dialog is open yet, so the dialog canvas starts without pointer input.
            enableCanvasRaycaster(false);
        }

        /// <summary>
        /// Counts every dialog in the stack, including paused ones under the top, not just the
        /// visible one.
        /// </summary>
        public int getVisibledDialogCount()
        {
            return this.dialogList.Count;
        }

        /// <summary>
        /// Looks up the tagged status bar object once and caches its component. Once
        /// statusbarManager is set, later calls return at once; if no object carries the tag, it
        /// stays null and the next call searches again.
        /// </summary>
        private void syncStatusBarManager()
        {
            if (statusbarManager != null)
                return;

            GameObject statusbar = GameObject.FindGameObjectWithTag("StatusbarManager");

            if (statusbar != null)
            {
                statusbarManager = statusbar.GetComponent<StatusBarManager>();

                if (statusbarManager == null)
                {
                    Debug.LogError("init:====================>can't get statusbar manager!");
                }

            }
        }

        /// <summary>
        /// Sets the dim straight from the event without looking at the stack. The next
        /// updateDimVisible, on any show, reorder or detach, replaces this state with the top
        /// dialog's choice.
        /// </summary>
        void OnSetDimVisible(OnSetDimVisibleEvent e)
        {
            bool visible = e.visible;

            if (visible)
            {
                bool immediately = false;
                dimlayer.showDim(immediately, 0.2f);
            }
            else
            {
                dimlayer.hidDim(0.01f);
            }
        }


        /// <summary>
        /// Null dialog info is ignored entirely. The raycaster is enabled before the lookup, so it
        /// is on even when attachDialog fails and nothing is pushed.
        /// </summary>
        private void OnShowDialogEvenet(OnShowDialogUIEvent e)
        {
            if (e.dialogInfo == null)
            {
                return;
            }
            enableCanvasRaycaster(true);

            // Example: with stack A,B and B on top, a request for A finds A's node and reorders
            // it; a request for C loads and pushes C.
            LinkedListNode<Dialog> node = existDialog(e.dialogInfo.dialogType);
            if (node == null)
            {
                Dialog dialog = attachDialog(e.dialogInfo, dialogPanel);
                if (dialog != null)
                {
                    _showDialog(dialog);
                }
            }
            else
            {
                reOrderToResume(node);
            }
        }

        /// <summary>
        /// If the node already holds the top dialog's type, nothing changes, not even the dim.
        /// Otherwise the current top is paused, the node is moved to the end and that dialog
        /// resumed. For example, A,B,C with a request for A becomes B,C,A, with C paused and A
        /// resumed.
        /// </summary>
        void reOrderToResume(LinkedListNode<Dialog> node)
        {
            Dialog dialog = node.Value;
            Dialog lastDialog = dialogList.Last.Value;
            if (dialog.dialogType == lastDialog.dialogType)
            {
                return;
            }
            lastDialog.onPause();

            dialogList.Remove(node);
            dialogList.AddLast(dialog);

            dialog.onResume();

            updateDimVisible();
        }

        /// <summary>
        /// Linear scan from the bottom of the stack that returns the first node with the given
        /// type, or null if there is none.
        /// </summary>
        private LinkedListNode<Dialog> existDialog(DialogType.Type dt)
        {
            if (dialogList.Count == 0)
            {
                return null;
            }

            LinkedListNode<Dialog> node = dialogList.First;
            while (node != null)
            {
                LinkedListNode<Dialog> search = node;
                node = search.Next;
                Dialog dialog = search.Value;
                if (dialog.dialogType == dt)
                {
                    return search;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns null without pushing anything if the prefabs manager or panel is missing, the
        /// prefab fails to load, or init returns false. Only a dialog that passed init receives
        /// onAttachedToWindow.
        /// </summary>
        Dialog attachDialog(DialogInfo di, DialogPanel panel)
        {
            if (prefabsManager == null || panel == null)
            {
                Debug.LogError("attach dialog failed,dialog prefab manager unset!!");
                return null;
            }
            if (panel == null)
            {
                Debug.LogError("attach dialog failed,dialog panel  unset!!");
                return null;
            }
            Dialog dialog = prefabsManager.loadPrefab(di.dialogType, panel);
            if (dialog == null)
            {
                Debug.LogWarning("load prefab failed, prefab name is " + di.dialogType.ToString());
                return null;
            }
            bool isInitSuccess = dialog.init(this, di, true);
            if (!isInitSuccess)
            {
                Debug.LogWarning("attach dialog failed,dialog name is " + dialog.dialogType.ToString());
                return null;
            }

            dialog.onAttachedToWindow();
            return dialog;
        }

        /// <summary>
        /// The old top is paused before the new dialog is appended, and the dim is set from the new
        /// top before it receives onResume. On an empty stack there is nothing to pause.
        /// </summary>
        void _showDialog(Dialog dialog)
        {
            if (dialogList.Count != 0)
            {
                Dialog lastDialog = dialogList.Last.Value;
                lastDialog.onPause();

            }
            dialogList.AddLast(dialog);

            updateDimVisible();

            dialog.onResume();
        }

        void enableCanvasRaycaster( bool enable)
        {
            _dialogCanvasRaycaster.enabled = enable;
        }

        /// <summary>
        /// The dim follows only the top dialog: hidden for an empty stack, shown when the top's
        /// haveDim() is true, and hidden otherwise.
        /// </summary>
        void updateDimVisible()
        {
            if (dialogList.Count == 0)
            {
                dimlayer.hidDim(0.01f);
            }
            else
            {
                Dialog topDialog = dialogList.Last.Value;
                if (topDialog.haveDim())
                {
                    bool immediately = false;
                    dimlayer.showDim(immediately, 0.2f);
                }
                else
                {
                    dimlayer.hidDim(0.01f);
                }
            }
        }

        /// <summary>
        /// Removes a dialog below the top without any pause or resume calls, since the visible
        /// dialog stays the same. Only the first match is detached and removed.
        /// </summary>
        void removeUnusedDilaog(DialogType.Type dialogType)
        {
            Dialog found = null;
            foreach (var item in dialogList)
            {
                if (item.dialogType == dialogType)
                {
                    found = item;
                    break;
                }
            }
            if (found != null)
            {
                found.onDetachedFromWindow();
                dialogList.Remove(found);
            }
        }

        /// <summary>
        /// Expects a non-empty stack, since dialogList.Last is read first. Closing the top dialog
        /// detaches and pops it, then resumes the one beneath. Closing a lower one logs a warning
        /// and goes through removeUnusedDilaog. Either way the dim is recomputed afterwards.
        /// </summary>
        internal void detachDialog(DialogType.Type dialogType)
        {
            Dialog lastDialog = dialogList.Last.Value;
            if (lastDialog.dialogType == dialogType)
            {
                dialogList.Last.Value.onDetachedFromWindow();
                dialogList.RemoveLast();
                if (dialogList.Count != 0)
                {
                    lastDialog = dialogList.Last.Value;
                    lastDialog.onResume();
                }
            }
            else
            {
                Debug.LogWarning("detach dialog have difference dialog type!");
                removeUnusedDilaog(dialogType);
            }

            updateDimVisible();

            // Input is turned off and the event published only when this detach has left the stack
            // empty.
            if (dialogList.Count == 0)
            {
                enableCanvasRaycaster(false);

                OnAllDialogDismissedEvent e = new OnAllDialogDismissedEvent();
                this.EventDispatcher.Publish(e);
            }

        }
        #region Oustside query interface
        /// <summary>
        /// True for a type anywhere in the stack, visible or paused.
        /// </summary>
        public bool existDialogType(DialogType.Type type)
        {
            return existDialog(type) != null;
        }
        /// <summary>
        /// Returns DialogType.Type.None for an empty stack, otherwise the top dialog's type.
        /// </summary>
        public DialogType.Type getVisibleDialogType()
        {
            if (dialogList.Count == 0)
            {
                return DialogType.Type.None;
            }
            return dialogList.Last.Value.dialogType;
        }

        /// <summary>
        /// Only the top dialog counts; a matching dialog paused underneath gives false.
        /// </summary>
        public bool isVisibleDialogType(DialogType.Type type)
        {
            if (dialogList.Count == 0)
            {
                return false;
            }
            DialogType.Type top = dialogList.Last.Value.dialogType;
            return top == type;
        }



        #endregion
        #endregion


    }
}
