using UnityEngine;

/// <summary>
/// Sends OnDragDetected to its object when a touch ends at least minDistance along x from where
/// it began, only while its panel is shown.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
	public float minDistance = 50;

	private bool listening;
	private Vector2 start;

	public void OnPanelActivated()
	{
		listening = true;
	}

	public void OnPanelDeactivated()
	{
		listening = false;
	}

	void Update()
	{
		if(!listening)
			return;

		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
				start = touch.position;
			else if((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && System.Math.Abs(touch.position.x - start.x) >= minDistance)
				gameObject.SendMessage("OnDragDetected", new DragMessageParams { distance = touch.position - start, start = start });
		}
	}
}
