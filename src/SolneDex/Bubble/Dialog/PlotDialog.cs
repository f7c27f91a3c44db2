/*
 * Plays a scripted plot scene. On attach it prepares the character slots and dialog lines,
 * registers the script commands and hides the bottom status bar. OnLayout then loads the action
 * script chosen by PlotDialogInfo.PlotDialogIndex and runs it after one second. Each script entry
 * names a command, and its handler parses dash-prefixed options and waits on the matching
 * coroutine of PoltHead or PlotDialogContents. Once every entry has finished, panel clicks count,
 * and the first click sends a result with code -1 and dismisses the dialog.
 */
using SolneDex.Bubble;
using System.Collections.Generic;
using System.Collections;

namespace SolneDex.Bubble.Dialog
{
    public class PlotDialog : Dialog
    {
        private PlotDialogInfo plotDialogInfo;
        public string PlotActionName = "PlotAction";
        public PoltHead poltHead;
        public PlotDialogContents talkContents;
        /// <summary>
        /// Maps a script command name to the coroutine that handles the command's remaining tokens.
        /// </summary>
        private Dictionary<string, System.Func< LinkedList<string> , IEnumerator> > commandFunc = new Dictionary<string, System.Func<LinkedList<string> , IEnumerator>>();
        public override DialogType.Type dialogType
        {
            get
            {
                return DialogType.Type.PlotDialog;
            }
        }
        /// <summary>
        /// OnLayout relies on plotDialogInfo, which is only assigned here.
        /// </summary>
        internal override void onAttachedToWindow()
        {
            base.onAttachedToWindow();
            plotDialogInfo = dialogInfo as PlotDialogInfo;
            if (plotDialogInfo == null)
            {
                
            }
            // Clears any click latched earlier. Setting startTalking below then makes OnPanelClick
            // ignore clicks until the script has run.
            isPanelClick = false;
            poltHead.Init();
            talkContents.Init();
            commandFunc.Add("showCharacter", OnShowCharacter);
            commandFunc.Add("showTalk", OnShowTalk);

            int flag = (int)StatusBar.Direction.BOTTOM_BAR;
            SendDialogMessage(new OnStatusBarHidEvent() { featureFlag = flag });
            startTalking = true;
        }

        internal override void OnLayout()
        {
            // With the default PlotActionName and a PlotDialogIndex of 3, the script file name is
            // PlotAction3.
            string filename = PlotActionName + plotDialogInfo.PlotDialogIndex;
            LinkedList<string>[] cmdList = ParseActionFile.parseAction(filename);
            // The object is activated first because exeAction is started with this component's
            // StartCoroutine, which Unity will not run on an inactive GameObject.
            gameObject.SetActive(true);
            // The outer wait runs on the dialog manager, and the script starts one second later.
            mDialogManager.StartCoroutine(waitRunable(1, cmdList));
        }

        private IEnumerator waitRunable(float time, LinkedList<string>[] cmdList)
        {
            yield return new UnityEngine.WaitForSeconds(time);
            yield return StartCoroutine(exeAction(cmdList));
        }

        internal override void onDetachedFromWindow()
        {
            // When the plot has an intro, the bottom bar stays hidden and startTalking is left
            // unchanged.
            if (!plotDialogInfo.haveIntro)
            {
                int flag = (int)StatusBar.Direction.BOTTOM_BAR;
                SendDialogMessage(new OnStatusBarVisibleEvent() { featureFlag = flag });
                startTalking = false;
            }

        }

        public void Close()
        {
            dismiss(true);
        }

        private IEnumerator exeAction(LinkedList<string>[] cmdList)
        {
            for (int index = 0; index < cmdList.Length; ++index)
            {
                // Each entry's first token is the command name. It is removed so the handler sees
                // only its options, which also changes the list held in cmdList. A name that is
                // not in commandFunc throws KeyNotFoundException. Commands run one at a time, each
                // waiting for the previous coroutine to finish.
                LinkedList<string> cmd = cmdList[index];
                string cmdName = cmd.First.Value;
                cmd.RemoveFirst();
                yield return StartCoroutine(commandFunc[cmdName](cmd));                
            }
            // From here on OnPanelClick latches clicks, and the loop checks the latch once per
            // frame.
            startTalking = false;
            while (!IsPanelClick())
            {
                if (IsTimeOut())
                {
                    break;
                }
                yield return null;
            }
            Finish();
        }

        /// <summary>
        /// Reads -textName, -align (the slot number, default 1), -flipx and -flipy. Each flag takes
        /// the token after it as its value, so "-align 2 -flipx true" shows the head in the second
        /// slot flipped on X.
        /// </summary>
        private IEnumerator OnShowCharacter(LinkedList<string> args)
        {
            string characterName = null;
            int index = 1;
            bool flipx = false, flipy = false;

            LinkedListNode<string> nextNode = args.First;
            while (nextNode != null)
            {
                LinkedListNode<string> node = nextNode;
                nextNode = node.Next;
                string arg = node.Value;

                if (arg == "-textName")
                {
                    characterName = nextNode.Value;
                }
                else if (arg == "-align")
                {
                    index = int.Parse(nextNode.Value);
                }
                else if (arg == "-flipx")
                {
                    flipx = bool.Parse(nextNode.Value);
                }
                else if (arg == "-flipy")
                {
                    flipy = bool.Parse(nextNode.Value);
                }
            }

            // The name string is turned into the character enum that PoltHead uses to find the
            // head's prefab.
            PlotCharacterHead.CharacterName.Name name = PlotCharacterHead.CharacterName.NameToType(characterName);
         
            yield return StartCoroutine(poltHead.showCharacter(index, name, flipx, flipy));

        }

        private IEnumerator OnShowTalk(LinkedList<string> args)
        {
            string name = null;
            string content = null;

            int line = 1;
            TMPro.TextAlignmentOptions anchorAlign = TMPro.TextAlignmentOptions.Bottom;

            LinkedListNode<string> nextNode = args.First;
            while (nextNode != null)
            {
                LinkedListNode<string> node = nextNode;
                nextNode = node.Next;
                string arg = node.Value;
                if (arg == "-name")
                {
                    name = nextNode.Value;
                }
                else if (arg == "-content")
                {
                    content = nextNode.Value;
                }
                else if (arg == "-line")
                {
                    line = int.Parse(nextNode.Value);
                }
                else if (arg == "-align")
                {
                    // Align codes 1, 2 and 3 map to BottomLeft, Midline and BottomRight. Any other
                    // code is logged and the Bottom default is kept.
                    int align = int.Parse(nextNode.Value);
                    switch (align)
                    {
                        case 1:                        
                            anchorAlign = TMPro.TextAlignmentOptions.BottomLeft;
                            break;
                        case 2:
                            anchorAlign = TMPro.TextAlignmentOptions.Midline;
                            break;
                        case 3:                        
                            anchorAlign = TMPro.TextAlignmentOptions.BottomRight;
                            break;
                        default:
                            UnityEngine.Debug.LogError("show talk align error cur set align=" + align);
                            break;
                    }
                }

            }

            yield return StartCoroutine(talkContents.updateLine(line, anchorAlign, name, content));
        }

        /// <summary>
        /// Result code -1 marks the end of the plot, and the event is sent before the dialog is
        /// dismissed.
        /// </summary>
        private void Finish()
        {
            OnDialogResultEvent eventInfo;
            eventInfo.type = dialogType;
            eventInfo.resultCode = -1;
            eventInfo.data = null;
            Message<OnDialogResultEvent>.obtain(eventInfo).sendToTarget();

            dismiss(true);
        }

        private bool IsTimeOut()
        {
            return false;
        }

        private bool isPanelClick;
        /// <summary>
        /// Clicks made while the script is still running are dropped rather than stored.
        /// </summary>
        public void OnPanelClick()
        {
            if (startTalking)
            {
                return;
            }
            isPanelClick = true;
        }

        private bool startTalking;
        /// <summary>
        /// Reads and clears the latch, so one click ends at most one wait.
        /// </summary>
        private bool IsPanelClick()
        {
            if (isPanelClick)
            {
                isPanelClick = false;
                return true;
            }
            return false;
        }

    }
}
