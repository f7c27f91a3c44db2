/*
 * Counts consecutive combos and derives a super-mode level from them, publishing combo-change and
 * super-mode events. AddCombo and ResetCombo both go through SetCombo, which publishes the new
 * count. The level rises each time the count reaches another multiple of SuperModeCount and drops
 * to zero on reset. A game-start event zeroes both counters directly, without publishing anything.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class ComboTracker : BaseGameService
    {
        public int ComboCount {get;private set;}

        public int SuperModeCount = 6;

        public bool m_isSuperMode { get { return m_superModeCount >= 1; } }
        public int m_superModeCount { get; protected set; }

        public void AddCombo()
        {
            SetCombo(++ComboCount);

            // Integer division: with SuperModeCount 6, combos 6 to 11 give level 1 and combo 12
            // gives level 2; a SuperModeCount of 0 throws DivideByZeroException.
            int newSuperMode = ComboCount / SuperModeCount;

            if (newSuperMode > m_superModeCount)
            {
                m_superModeCount = newSuperMode;
                this.Publish<OnSuperModeEvent>(new OnSuperModeEvent
                    {
                        IsSuper = true, count = m_superModeCount
                    });
            }
        }

        public void ResetCombo()
        {
            SetCombo(0);

            // The off event goes out only if super mode was active, so resetting a combo that
            // never reached a level sends only the combo-change event.
            if (m_isSuperMode)
            {
                m_superModeCount = 0;
                this.Publish<OnSuperModeEvent>(new OnSuperModeEvent
                    {
                        IsSuper = false
                        ,count = 0
                    });
            }
        }

        void SetCombo(int newCombo)
        {
            int oldCombo = ComboCount;
            ComboCount = newCombo;
            OnComboChanged(oldCombo, newCombo);
        }

        void OnComboChanged(int oldCombo, int newCombo)
        {
            this.Publish<OnComboChangeEvent>(new OnComboChangeEvent
                {
                    Combo = newCombo
                });
        }

        public override void OnFinishSetup()
        {
            base.OnFinishSetup();

            this.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
        }

        private void OnGameStart(OnGameStartEvent e)
        {
            ComboCount = 0;
            m_superModeCount = 0;
        }
    }
}
