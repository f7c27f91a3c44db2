/*
 * Types m_content into a Text one character per frame, then marks the action complete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.SeqAction
{
    public class TextTypeWriteEffectAction : BaseSequenceAction
    {
        public Text m_text;
        public float m_speed;
        public string m_content;

        private int _curIndex;

        protected override void OnStart()
        {
            m_text.enabled = true;

            m_text.text = string.Empty;

            _curIndex = 0;

            base.OnStart();
        }

        protected override void OnUpdate(float dt)
        {
            // A three-character string appends on three frames and completes on the fourth.
            if (_curIndex < m_content.Length)
            {
                m_text.text = m_text.text + m_content[_curIndex++];
            }
            else
            {
                m_isComplete = true;
            }
        }

        protected override void OnComplete()
        {
            // Writing the whole string covers runs cut short by a skip or timeout.
            m_text.text = m_content;

            base.OnComplete();
        }
    }
}
