/*
 * Fires pressedEvent repeatedly while the pointer is held: first after 0.5 s, then every 0.15 s,
 * until release. Timing uses realtimeSinceStartup, so Time.timeScale does not change it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private bool isDown = false;
	private bool firstPress;
	private float downTime;
	public delegate void LongPressDelegate();
	public event LongPressDelegate pressedEvent;
	static float FIRST_HOLD = 0.5f;
	static float NEXT_HOLD = 0.15f;

	public void OnPointerDown (PointerEventData eventData)
	{
		isDown = true;
		firstPress = true;
		downTime = Time.realtimeSinceStartup;
	}
	
	public void OnPointerUp (PointerEventData eventData)
	{
		isDown = false;
	}

	void Update () {
		if (!isDown)
			return;
		float elapsed = Time.realtimeSinceStartup - downTime;
		// downTime resets on each fire, so a 1 s hold fires at about 0.5, 0.65, 0.8 and 0.95 s,
		// with each check made once per frame.
		if ((firstPress && elapsed > FIRST_HOLD) || (!firstPress && elapsed > NEXT_HOLD)) {
			firstPress = false;
			downTime = Time.realtimeSinceStartup;
			if (pressedEvent != null) {
				pressedEvent.Invoke();
			}
		}
	}
}
