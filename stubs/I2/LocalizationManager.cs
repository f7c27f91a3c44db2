// Stand-in for I2 Localization: LocalizationManager, term lookup in one table.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly Dictionary<string, string> terms = new Dictionary<string, string>();

        static LocalizationManager()
        {
            StandIn.ResetHook += () => terms.Clear();
        }

        /// <summary>Sets or replaces the translation of a term.</summary>
        public static void SetTermTranslation(string term, string translation)
        {
            terms[term] = translation;
        }

        /// <summary>The term's translation, or the term itself when the table has none.</summary>
        public static string GetTermTranslation(string term)
        {
            string text;
            return term != null && terms.TryGetValue(term, out text) ? text : term;
        }
    }
}
