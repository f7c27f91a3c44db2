/*
 * Parses property-list XML text into a tree of PlistValue nodes and returns its top-level
 * dictionary. The public loadFile parses the string with SecurityParser. The private overload then
 * checks the root version attribute and finds the dict child. readDict walks that element
 * recursively and turns each tag into a typed PlistValue. A wrong version, a missing dict, or a
 * non-key tag where a key belongs yields null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;

public class PlistReader
{
    /// <summary>
    /// The class is used only through its static members.
    /// </summary>
    private PlistReader()
    {
    }

    public static Dictionary<string, PlistValue> loadFile(string content)
    {
        SecurityParser doc = new SecurityParser();
        doc.LoadXml(content);
        return loadFile(doc);
    }

    /// <summary>
    /// Reads the version attribute of the root element, or returns null when the parser has no
    /// root.
    /// </summary>
    private static string getVersion(SecurityParser doc)
    {
        SecurityElement xml = doc.ToXml();
        if (xml != null)
        {
            return xml.Attribute("version");
        }

        return null;
    }
    /// <summary>
    /// Converts one element by its lower-cased tag and recurses into dict and array children; an
    /// unknown tag gives a value whose type stays NONE.
    /// </summary>
    private static PlistValue readDict(SecurityElement elementNode)
    {
        PlistValue v = new PlistValue();
        string s = elementNode.Tag;
        switch (s.ToLower())
        {
            case "dict":
                Dictionary<string, PlistValue> dict = new Dictionary<string, PlistValue>();
                int i = 0;
                // Children alternate key then value, so each pass consumes two; for example, key a
                // followed by integer 3 maps "a" to a STRING value "3".
                while (elementNode.Children != null && i < elementNode.Children.Count)
                {
                    SecurityElement keyElement = elementNode.Children[i++] as SecurityElement;
                    SecurityElement valueElement = elementNode.Children[i++] as SecurityElement;
                    PlistValue childValue = readDict(valueElement);
                    string key = keyElement.Text;
                    // A non-key tag in a key position makes this dictionary null; a nested one is
                    // stored as a null value in its parent, and the root one makes loadFile return
                    // null.
                    if (keyElement.Tag != "key")
                    {
                        return null;
                    }
                    // Dictionary.Add throws if the same key text appears twice.
                    dict.Add(key, childValue);
                }
                v.setValue(dict);
                break;
            case "array":
                List<PlistValue> arrList = new List<PlistValue>();
                // A missing child list is treated as empty, giving an empty VECTOR.
                foreach (SecurityElement childElement in elementNode.Children ?? new System.Collections.ArrayList())
                {
                    PlistValue childValue = readDict(childElement);
                    arrList.Add(childValue);
                }
                v.setValue(arrList);
                break;
            case "true":
                v.setValue(true);
                break;
            case "false":
                v.setValue(false);
                break;
            // Integers, reals, dates and data are all kept as raw strings; asInt or asFloat parse
            // them when needed.
            case "real":
            case "integer":
                v.setValue(elementNode.Text);
                break;
            case "string":
                v.setValue(elementNode.Text);
                break;
            case "date":
                v.setValue(elementNode.Text);
                break;
            case "data":
                v.setValue(elementNode.Text);
                break;
            default:
                break;
        }

        return v;
    }

    private static Dictionary<string, PlistValue> loadFile(SecurityParser doc)
    {
        string version = getVersion(doc);
        // Only version "1.0" is accepted; any other value, or no attribute, logs an error and
        // returns null.
        if (version != "1.0")
        {
            Debug.LogError("wrong plist file");
            return null;
        }

        // SearchForChildByTag looks only at direct children of the root, so the top-level plist
        // value must be a dictionary.
        SecurityElement rootElement = doc.ToXml().SearchForChildByTag("dict");
        PlistValue root = rootElement != null ? readDict(rootElement) : null;
        if (root != null)
        {
            return root.asPlistMap();
        }

        return null;

    }
}
