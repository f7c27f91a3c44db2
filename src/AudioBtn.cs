/*
 * Toggles and shows the saved mute state for either music or sound effects, chosen by the type
 * field. Start records the button's own sprite, and both Start and OnMuteClicked call updateUi so
 * the icon follows the preference read from AudioManager.
 */
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.UI;

public class AudioBtn : MonoBehaviour
{
    private Sprite normalImage;
    public Sprite MuteImage;
    public Image btnImage;
    public AudioType type;

    public enum AudioType
    {
        Music,
        Effect,
    }

    private void Start()
    {
        // The sprite is captured once so that unmuting can switch overrideSprite back to it.
        normalImage = btnImage.sprite;
        updateUi();
    }

    public void updateUi()
    {
        btnImage.overrideSprite = isMute() ? MuteImage : normalImage;
    }

    private bool isMute()
    {
        var audioManager = AudioManager.Instance;
        if (type == AudioType.Effect)
        {
            return audioManager.IsPrefsSfxMute();
        }
        else
        {
            return audioManager.IsPrefsMusicMute();
        }
    }

    public void OnMuteClicked()
    {
        var audioManager = AudioManager.Instance;
        audioManager.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
        if (type == AudioType.Effect)
        {
            audioManager.SetSfxMute(!audioManager.IsPrefsSfxMute());
        }
        else
        {
            audioManager.SetMusicMute(!audioManager.IsPrefsMusicMute());
        }
        updateUi();
    }
}
