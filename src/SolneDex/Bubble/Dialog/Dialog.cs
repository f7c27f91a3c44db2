/*
 * Each dialog tracks whether it has been shown, is paused or is being dismissed. These flags
 * decide which animation clip plays and block a repeated dismiss. The static manager is shared by
 * every dialog and overwritten by each init, so messages always go through the manager of the most
 * recently initialised dialog.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// Base of every dialog. The DialogManager attaches it with its info, resumes it when it is on
    /// top and pauses it when another dialog covers it; dismiss plays the exit clip and detaches
    /// it from the manager. Messages sent by dialogs go to the manager's scene dispatcher.
    /// </summary>
    public abstract class Dialog : MonoBehaviour
    {
        /// <summary>
        /// Carries one event to the dialog manager's dispatcher.
        /// </summary>
        public class Message<T>
        {
            private T _event;

            public static Message<T> obtain(T e)
            {
                return new Message<T>() { _event = e };
            }

            /// <summary>
            /// Needs some dialog to have been initialised first, because publishing goes through
            /// the static manager.
            /// </summary>
            public void sendToTarget(bool nextFrame = false)
            {
                mDialogManager.Publish(_event, nextFrame, false);
            }
        }

        /// <summary>
        /// Shared by all dialogs. It is set by each init and never cleared, unlike the per-dialog
        /// _manager.
        /// </summary>
        protected static DialogManager mDialogManager;

        [SerializeField]
        private bool _haveDim = true;

        [SerializeField]
        private DialogAnimType.AnimName _animType = DialogAnimType.AnimName.None;

        protected DialogInfo dialogInfo;

        private DialogManager _manager;
        private DialogPanel _panel;
        private bool _animated;
        private bool _shown;
        private bool _paused;
        private bool _dismissing;

        public abstract DialogType.Type dialogType { get; }

        internal void setupPanel(DialogPanel panel)
        {
            _panel = panel;
        }

        /// <summary>
        /// Returns false and changes nothing when either argument is null. A dialog starts paused
        /// and not shown, so its first resume plays the Enter clip.
        /// </summary>
        internal bool init(DialogManager dialogManager, DialogInfo info, bool animated)
        {
            if (dialogManager == null || info == null)
            {
                return false;
            }
            mDialogManager = dialogManager;
            _manager = dialogManager;
            dialogInfo = info;
            _animated = animated;
            _shown = false;
            _paused = true;
            _dismissing = false;
            return true;
        }

        internal virtual void onAttachedToWindow()
        {
            // The animation is prepared only when setupPanel has already supplied a panel that
            // carries a DialogAnim.
            if (_panel != null && _panel.dialogAnim != null)
            {
                _panel.dialogAnim.Init();
                _panel.dialogAnim.setupAnimType(_animType);
            }
        }

        internal virtual void onDetachedFromWindow()
        {
        }

        internal virtual void OnLayout()
        {
        }

        internal void onPause()
        {
            _paused = true;
            PlayAnim(DialogAnimType.StatusType.Pause);
        }

        internal void onResume()
        {
            _paused = false;
            if (_panel != null)
            {
                _panel.gameObject.SetActive(true);
            }
            gameObject.SetActive(true);
            if (_animated)
            {
                // The first resume after init or dismissal plays Enter and later ones play Resume.
                // A dialog shown without animation plays neither, but it still counts as shown.
                PlayAnim(_shown ? DialogAnimType.StatusType.Resume : DialogAnimType.StatusType.Enter);
            }
            _shown = true;
            OnLayout();
        }

        public bool haveDim()
        {
            return _haveDim;
        }

        public bool isPauseing()
        {
            return _paused;
        }

        public void dismiss(bool animated = true)
        {
            // A second call during the exit clip does nothing, and so does any call after
            // FinishDismiss has cleared _manager. Only init resets _dismissing.
            if (_dismissing || _manager == null)
            {
                return;
            }
            _dismissing = true;
            // When no animation component exists, the dialog finishes at once instead of waiting
            // on a clip that can never play.
            if (animated && PlayAnim(DialogAnimType.StatusType.Exit))
            {
                StartCoroutine(DismissAfterExit());
            }
            else
            {
                FinishDismiss();
            }
        }

        protected void SendDialogMessage<T>(T e, bool nextFrame = false)
        {
            Message<T>.obtain(e).sendToTarget(nextFrame);
        }

        private bool PlayAnim(DialogAnimType.StatusType status)
        {
            // Returns false when there is no panel, DialogAnim or Animation. onPause ignores the
            // result, while dismiss uses it to skip the exit wait.
            if (_panel == null || _panel.dialogAnim == null || _panel.dialogAnim.animation == null)
            {
                return false;
            }
            _panel.dialogAnim.playeDialogStatusMulAnim(status);
            return true;
        }

        private IEnumerator DismissAfterExit()
        {
            // The clip name is the anim type's name followed by the Exit status name. The
            // coroutine checks once per frame until that clip stops playing.
            string clip = DialogAnimType.TypeToAnimName(_animType)
                + DialogAnimType.TypeToStatusName(DialogAnimType.StatusType.Exit);
            while (_panel.dialogAnim.animation.IsPlaying(clip))
            {
                yield return null;
            }
            FinishDismiss();
        }

        private void FinishDismiss()
        {
            _paused = true;
            _shown = false;
            gameObject.SetActive(false);
            if (_panel != null)
            {
                _panel.gameObject.SetActive(false);
            }
            // The field is cleared before detachDialog runs, so a dismiss triggered during
            // detaching finds _manager null and returns.
            DialogManager manager = _manager;
            _manager = null;
            manager.detachDialog(dialogType);
        }
    }
}
