/*
 * Exposes an AudioListener assigned in the inspector through a read-only property.
 */
using UnityEngine;

public class MainAudioListener : MonoBehaviour
{
    [SerializeField] private AudioListener _audioListener;
    public AudioListener m_audioListener { get { return _audioListener; } }
}
