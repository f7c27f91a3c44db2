/*
 * Holds three dialog line slots and forwards a text update to one of them, chosen by a 1-based
 * index. Init must run before updateLine, since while the slot list is empty every index falls
 * outside the range and nothing is shown.
 */
using SolneDex.Bubble;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PlotDialogContents : MonoBehaviour
{
    public DialogLine line1;
    public DialogLine line2;
    public DialogLine line3;

    private List<DialogLine> lineList = new List<DialogLine>();

    public void Init()
    {
        if (lineList.Count == 0)
        {
            lineList.Add(line1);
            lineList.Add(line2);
            lineList.Add(line3);
        }
    }

    public IEnumerator updateLine(int lineIndex, TextAlignmentOptions align, string name, string content)
    {
        if(lineIndex <= 0 || lineIndex > lineList.Count)
        {
            yield break;
        }
        yield return StartCoroutine(lineList[lineIndex - 1].updateLine(align, name, content));
    }
}
