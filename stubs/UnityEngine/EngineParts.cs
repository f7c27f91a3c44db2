// Stand-in for UnityEngine (Unity engine): drives animation, particles, UI layout and 2D physics from the frame loop.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
#pragma warning disable CA2255 // registering with the frame loop when the stand-in assembly loads is the intent
    internal static class EngineParts
    {
        [ModuleInitializer]
        internal static void Register()
        {
            StandIn.FrameHook += OnFrame;
            StandIn.FixedHook += Physics2D.Step;
            StandIn.ResetHook += OnReset;
        }

        static void OnFrame(float dt)
        {
            // Only Animation, Animator and ParticleSystem components are advanced here, each by
            // the frame's dt; other components are passed over.
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is Animation a) a.Tick(dt);
                else if (c is Animator m) m.Tick(dt);
                else if (c is ParticleSystem p) p.Advance(dt);
            }
            UI.LayoutRebuilder.RunPending();
            RectTransformUtility.PlaceRootCanvases();
        }

        static void OnReset()
        {
            Physics2D.Reset();
            UI.LayoutRebuilder.Reset();
            EventSystems.EventSystem.current = null;
        }
    }
}
