using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The HIT-mode dragon flying between shield bubbles for its DragonLogic.
    /// </summary>
    public class DragonActorEntity : ActorEntity
    {
        public DragonLogic m_logic;

        public override EntityType.Type entityType
        {
            get { return EntityType.Type.DragonActor; }
        }

        public void FlyToBubble(DragonShieldBubbleLogic bubble)
        {
            throw new NotImplementedException();
        }

        public void Hide()
        {
            throw new NotImplementedException();
        }

        public void Recyle()
        {
            Despawn();
        }
    }
}
