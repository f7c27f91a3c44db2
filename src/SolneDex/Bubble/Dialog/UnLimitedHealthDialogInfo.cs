/*
 * Dialog info that carries nothing but its type, which the constructor sets to the unlimited
 * health dialog.
 */
using System;
using SolneDex.Bubble.Dialog;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 购买提示框信息.
    /// </summary>
    public class UnLimitedHealthDialogInfo : DialogInfo
    {
        public UnLimitedHealthDialogInfo()
        {
            dialogType = DialogType.Type.UnLimitedHealthDialog;
        }
    }
}
