/*
 * Never marks itself complete, so it lasts until a skip request or its timeout.
 */
namespace SolneDex.SeqAction
{
    public class WaitSkipAction : BaseSequenceAction
    {
        public override void Init(SequenceActionManager am)
        {
            base.Init(am);
            m_isSkipable = true;
        }
    }
}
