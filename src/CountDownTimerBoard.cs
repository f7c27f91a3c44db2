using TMPro;
using UnityEngine;

/// <summary>
/// Shows a remaining time in seconds as hours, minutes and seconds, e.g. 3725 as "01:02:05".
/// </summary>
public class CountDownTimerBoard : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _timeText;

    public void Init()
    {
        updateUI(0);
    }

    public void updateUI(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        _timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
