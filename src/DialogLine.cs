/*
 * Localizes a speaker term and a content term through I2's LocalizationManager and writes them
 * into two TextMeshPro fields, the name one frame before the content.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class DialogLine : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogContent;
    public int skipCharNumber = 3;

    public IEnumerator updateLine(TextAlignmentOptions align, string name, string content)
    {
        string translationName = LocalizationManager.GetTermTranslation(name);
        nameText.alignment = align;
        nameText.text = translationName;

        yield return null;
        string translationContent = LocalizationManager.GetTermTranslation(content);

        // Bottom-left and bottom-right become their baseline variants for the content; any other
        // alignment is copied unchanged.
        if (align == TextAlignmentOptions.BottomLeft)
        {
            dialogContent.alignment = TextAlignmentOptions.BaselineLeft;
        }
        else if (align == TextAlignmentOptions.BottomRight)
        {
            dialogContent.alignment = TextAlignmentOptions.BaselineRight;
        }
        else
        {
            dialogContent.alignment = align;
        }

        dialogContent.text = translationContent;
    }

    /// <summary>
    /// Types textStr into a legacy Text one character at a time and pauses a frame once
    /// skipCharNumber is reached: with 3, the first frame gets 4 characters and each later frame
    /// gets 3.
    /// </summary>
    private IEnumerator ShowText(Text text, string textStr)
    {
        int lenght = textStr.Length;
        int index = 0;
        text.text = string.Empty;
        int charsThisFrame = 0;
        while (index < lenght)
        {
            text.text += textStr[index++];
            if (charsThisFrame >= skipCharNumber)
            {
                charsThisFrame = 0;
                yield return null;
            }
            charsThisFrame++;
        }
    }
}
