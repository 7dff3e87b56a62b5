/*
 * Turns the object each frame so its chosen local axis points along a normalized world direction.
 * This runs in Update, or in LateUpdate after animation has been applied when UpdateLate is set.
 */
using UnityEngine;

public class FaceForward : MonoBehaviour
{
	[SerializeField] private bool updateAfterAnimations = false;
	[SerializeField] private Vector3 direction = Vector3.forward;

	[SerializeField] private Dimension dimension = Dimension.z;

	public Vector3 Direction
	{
        get {
			return direction;
		}
        set {
			// The serialized value is normalized in Start, and each value assigned here is
			// normalized too, so direction stays unit length.
			direction = value.normalized;
		}
    }

	public bool UpdateLate
	{
        get {
			return updateAfterAnimations;
		}
        set {
			updateAfterAnimations = value;
		}
    }

	void Start()
	{
		direction.Normalize();
	}

	void Update()
	{
		if(!UpdateLate)
			DoUpdate();
	}

	void LateUpdate()
	{
		if(UpdateLate)
			DoUpdate();
	}

	void DoUpdate()
	{
		switch(dimension)
		{
			case Dimension.x:
				transform.right = direction;
				break;
			case Dimension.y:
				transform.up = direction;
				break;
			case Dimension.z:
				transform.forward = direction;
				break;
		}
	}

	public enum Dimension
	{
		x,
		y,
		z
	}
}
