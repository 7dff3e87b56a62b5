/*
 * Spins targetTransform about Vector3.up from horizontal drags. When released, it eases the spin
 * rate back toward standardRotation, at a speed set by drag.
 */
using UnityEngine;

public class IslandController : MonoBehaviour
{
	public Transform targetTransform;
	public float rotationSpeed = 1;
	public float drag = 4;
	public float standardRotation = -2;
	private float xDelta = 0;
	private float lastXDelta = 0;
	private	float currentDelta = 0;
	private bool isDragging = false;

	private void OnPress(bool isDown)
	{
		if(isDown)
		{
			xDelta = 0;
		}
		isDragging = isDown;
	}

	private void OnDrag(Vector2 delta)
	{
		xDelta = delta.x;
	}

	private void Update()
	{
		if(!isDragging)
		{
			currentDelta = Mathf.Lerp(currentDelta, standardRotation, Time.deltaTime * drag);

			targetTransform.RotateAround(Vector3.up, currentDelta * rotationSpeed * Time.deltaTime);
		}
		else
		{
			// OnDrag does not fire while the finger rests. A delta equal to last frame's is
			// therefore treated as no movement, so the spin slows while the finger is held still.
			if(xDelta == lastXDelta)
			{
				xDelta = 0;
			}
			// A faster drag takes over at once, while a slower one blends the rate down at factor
			// 12 per second.
			currentDelta = Mathf.Abs(xDelta) > Mathf.Abs(currentDelta) ? xDelta : Mathf.Lerp(currentDelta, xDelta, Time.deltaTime * 12);

			targetTransform.RotateAround(Vector3.up, currentDelta * rotationSpeed * Time.deltaTime);

			lastXDelta = xDelta;
		}
	}
}
