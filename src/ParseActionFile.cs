/*
 * Loads a text asset from Resources under "PlotAction/" and turns it into one token list per line.
 * Tokens are split on spaces, and empty entries are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ParseActionFile
{
    public ParseActionFile()
    { }
    
    public static LinkedList<string>[] parseAction(string fileName)
    {
        List<LinkedList<string>> result = new List<LinkedList<string>>();
        String actionNode = getActionFileContent(fileName);
        // A missing asset becomes an empty string, so the result is an empty array rather than
        // null.
        TextReader textReader = new StringReader(actionNode ?? string.Empty);
        string line = null;
        while((line = textReader.ReadLine()) != null)
        {
            LinkedList<string> listStr = new LinkedList<string>();
            // Runs of spaces collapse, so "a  b" gives [a, b]. A blank line still adds an empty
            // list, keeping output rows aligned with file lines.
            string [] actionArray = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            foreach( string action in actionArray)
            {
                listStr.AddLast(action);
            }
            result.Add(listStr);
        }
        return result.ToArray();
    }

    private static string getActionFileContent(string fileName)
    {
        string actionFilePath = "PlotAction/" + fileName;
        TextAsset textAsset = Resources.Load<TextAsset>(actionFilePath);
        if (textAsset != null)
        {
            return textAsset.text;
        }
        return null;
    }
}
