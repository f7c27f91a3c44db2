// Stand-in for Fabric (audio middleware): FabricManager and GetFabricManager.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public class FabricManager
    {
        readonly Dictionary<string, Component> components = new Dictionary<string, Component>();

        /// <summary>
        /// The component of that name, made on first use: a music name gives a switch (one track
        /// at a time), any other name a group.
        /// </summary>
        public Component GetComponentByName(string name)
        {
            Component c;
            if (!components.TryGetValue(name, out c))
            {
                c = name.Contains("Music") ? new SwitchComponent(name) : (Component)new GroupComponent(name);
                components.Add(name, c);
            }
            return c;
        }
    }

    public static class GetFabricManager
    {
        static FabricManager manager;

        static GetFabricManager()
        {
            StandIn.ResetHook += () => manager = null;
        }

        public static FabricManager Instance()
        {
            return manager ?? (manager = new FabricManager());
        }
    }
}
