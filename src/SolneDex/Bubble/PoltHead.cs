/*
 * Shows character heads in three slots, addressed 1 to 3 in the order character1 to character3.
 * Init must fill the slot list first. A slot index outside that range, or a name with no prefab,
 * shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class PoltHead : MonoBehaviour
    {
        public GameObject character1;
        public GameObject character2;
        public GameObject character3;

        private List<GameObject> character = new List<GameObject>();

        public void Init()
        {
            if (character.Count == 0)
            {
                character.Add(character1);
                character.Add(character2);
                character.Add(character3);
            }
        }

        public IEnumerator showCharacter(int index, PlotCharacterHead.CharacterName.Name name, bool isFlipx, bool isFlipy)
        {
            if(index <= 0 || index > character.Count)
            {
                yield break;
            }
            yield return StartCoroutine(loadCharacterHead(character[index - 1].gameObject, index, name, isFlipx, isFlipy));
        }

        private IEnumerator loadCharacterHead(GameObject parent, int index, PlotCharacterHead.CharacterName.Name name, bool isFlipx, bool isFlipy)
        {
            string filename = PlotCharacterHead.CharacterName.TypeToName(name);
            // The prefab path is built from the character's file name, so a head whose name maps
            // to Foo loads prefabs/CharacterHead/Foo.
            var header = Resources.Load<PlotCharacterHead>("prefabs/CharacterHead/" + filename);
            if (header == null)
            {
                yield break;
            }
            
            var instance = UnityEngine.Object.Instantiate(header);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // slot rather than its world placement. Each call adds another copy under the slot.
            instance.transform.SetParent(parent.transform, false);

            yield return StartCoroutine(instance.updateHead(isFlipx, isFlipy));
        }


        public bool isFlip(int index, PlotCharacterHead.CharacterName.Name name)
        {
            return (index ==  2 && name == PlotCharacterHead.CharacterName.Name.PipiHead);

        }
    }
}
