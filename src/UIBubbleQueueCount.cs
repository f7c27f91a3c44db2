/*
 * Shows a queue count as text and replays its animation on each update.
 */
using UnityEngine;
using TMPro;

public class UIBubbleQueueCount : MonoBehaviour 
{
	[SerializeField]
	private Animation _animation;
	[SerializeField]
	private TextMeshPro _queueCountText;

	public void UpdateCount(int count)
	{
		_queueCountText.text = count.ToString();
		_animation.Play();
	}
}
