/*
 * Game service with no behaviour of its own; finishing setup simply defers to the base class.
 */
using UnityEngine;
using SolneDex.Core;
using SolneDex.Bubble.Dialog;

namespace SolneDex.Bubble
{
    public class UIViewDecorService : BaseGameService
    {

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
        }

        
    }

}
