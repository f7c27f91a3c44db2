using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// The prefabs the code loads by path with Resources.Load.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            StandIn.RegisterPrefab("prefabs/LoadingUI", LoadingUI);
        }

        private static GameObject LoadingUI()
        {
            GameObject go = Wire.Go("LoadingUI", tag: "LoadingUI");
            Wire.Add<CanvasGroup>(go);
            return go;
        }
    }
}
