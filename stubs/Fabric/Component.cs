// Stand-in for Fabric (audio middleware): Component, SwitchComponent and GroupComponent. No sound is played.
namespace Fabric
{
    public class Component
    {
        public string name;

        /// <summary>The track a switch has chosen; null until something selects one.</summary>
        public Component _selectedComponent;

        public Component(string name)
        {
            this.name = name;
        }

        public bool Mute { get; set; }

        public float Volume { get; private set; } = 1f;

        /// <summary>Nothing is ever audible in the stand-in.</summary>
        public bool IsPlaying()
        {
            return false;
        }

        public void Stop()
        {
        }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }

    public class SwitchComponent : Component
    {
        public SwitchComponent(string name) : base(name)
        {
        }
    }

    public class GroupComponent : Component
    {
        public GroupComponent(string name) : base(name)
        {
        }
    }
}
