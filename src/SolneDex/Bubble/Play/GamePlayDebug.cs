/*
 * Draws an on-screen debug panel with Unity's immediate-mode GUI, reading the shared GamePlayScene
 * every frame. Start caches the scene instance, and OnGUI shows the started and running flags.
 * Only once the game has started does it also show the bubble stock, combo, collection, bubble
 * list, render list, windmill and frog counts.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class GamePlayDebug : MonoBehaviour
    {
        private GamePlayScene gamePlay;
        void Start()
        {
            this.gamePlay = GamePlayScene.Instance;
        }

        public void OnGUI()
        {
            var isStarted = this.gamePlay.IsGameStarted;
            GUILayout.BeginArea(new Rect(5, 5, 220, Screen.height - 10), "", "Box");

            GUILayout.Label("isStarted = " + isStarted);
            var isGameRunning = this.gamePlay.IsGameRunning;
            GUILayout.Label("isRunning = " + isGameRunning);
            // Before the game starts only the two flags are shown, but the area must still be
            // closed with EndArea before returning, since every BeginArea needs a matching
            // EndArea.
            if (!isStarted)
            {
                GUILayout.EndArea();
                return;
            }

            var stockCount = (float)this.gamePlay.bubbleTracker.stockBubbleCount;
            GUILayout.Label("stockcount = " + stockCount);
            var comboCount = (float)this.gamePlay.comboTracker.ComboCount;
            GUILayout.Label("comboCount = " + comboCount);

            var target = this.gamePlay.gameMode.m_gamePlayTarget;
            // The collection count is shown only when the current mode's target is a
            // CollectionGameTarget.
            var cTarget = target as CollectionGameTarget;
            if (cTarget != null)
            {
                var cCount = cTarget.m_collectionCount;
                GUILayout.Label("collection count = " + cCount);
            }

            var bubbleLists = this.gamePlay.gameLevel.m_bubbleLists;
            GUILayout.Label("bubble logic count " + bubbleLists.Count);


            var bubbleRenders = this.gamePlay.bubbleMananger.m_attachedBubbleRenderList;
            GUILayout.Label("active bubble logic count " + bubbleRenders.Count);


            var windmillList = this.gamePlay.bubbleTracker.ActiveWindmillBubbleList;
            GUILayout.Label("windmill count " + windmillList.Count);

            var frogList = this.gamePlay.bubbleTracker.activeFrogBubbleList;
            GUILayout.Label("frogList count " + frogList.Count);

            GUILayout.EndArea();
        }
    }
}
