/*
 * Loads dialog prefabs from Resources by type and caches one Dialog per type. Each load clones a
 * template DialogPanel, instantiates the prefab inactive inside the clone and binds the two
 * through setupPanel, so each loaded type gets its own panel copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class DialogPrefabsManager : MonoBehaviour
    {
        private Dictionary<DialogType.Type, Dialog> cachedDialog = new Dictionary<DialogType.Type, Dialog>();
        private static readonly string PREFAB_PATH_PREFIX = "prefabs/Dialog/";
        private static readonly string PREFAB_PLOT_PREFIX = "Plot/";
        private static readonly string PREFAB_TUTORIALS_PREFIX = "Tutorials/";

        /// <summary>
        /// Builds "prefabs/Dialog/", then a subfolder for Tutorials or PlotDialog, then the type's
        /// name; for example, Tutorials gives "prefabs/Dialog/Tutorials/" followed by
        /// DialogType.TypeToName(Tutorials).
        /// </summary>
        internal string getPrefabPath(DialogType.Type dialogType)
        {
            string path = PREFAB_PATH_PREFIX;
            path += getPrefixFromType(dialogType);
            path += DialogType.TypeToName(dialogType);
            return path;
        }

        private string getPrefixFromType(DialogType.Type dialogType)
        {
            if (dialogType == DialogType.Type.Tutorials)
                return PREFAB_TUTORIALS_PREFIX;
            if (dialogType == DialogType.Type.PlotDialog)
                return PREFAB_PLOT_PREFIX;
            return string.Empty;
        }

        internal Dialog loadPrefab(DialogType.Type dialogType, DialogPanel panel)
        {
            if (cachedDialog.ContainsKey(dialogType))
            {
                var value = cachedDialog[dialogType];
                // A cached Dialog whose object was destroyed compares equal to null under Unity's
                // overloaded ==, so the entry is dropped and the prefab is loaded again.
                if (value == null)
                {
                    cachedDialog.Remove(dialogType);
                }
                else
                {
                    return value;
                }
            }
            string path = getPrefabPath(dialogType);
            UnityEngine.Object prefabAsset = Resources.Load(path, typeof(GameObject));
            if (prefabAsset == null)
                return null;
            DialogPanel parentView = panel.clone();
            var dialogPrefab = Instantiate(prefabAsset) as GameObject;
            dialogPrefab.SetActive(false);
            dialogPrefab.transform.SetParent(parentView.transform, false);
            // SimpleLose and SimpleWin keep the position and scale stored in their prefab; every
            // other type is centred in the panel at unit scale.
            if (dialogType != DialogType.Type.SimpleLose && dialogType != DialogType.Type.SimpleWin)
            {
                dialogPrefab.transform.localPosition = Vector3.zero;
                dialogPrefab.transform.localScale = new Vector3(1, 1, 1);
            }
            var dialog = dialogPrefab.GetComponent<Dialog>();
            // Only a prefab carrying a Dialog component is cached; otherwise null is returned.
            if (dialog != null)
            {
                dialog.setupPanel(parentView);
                cachedDialog.Add(dialogType, dialog);
            }
            return dialog;
        }
    }
}
