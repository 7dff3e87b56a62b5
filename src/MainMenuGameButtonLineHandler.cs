/*
 * Every frame, moves this object to positionTransform and turns it to face targetTransform. It
 * then sets each sprite's local y scale to that distance times scaleModifier. A distance of 3 with
 * scaleModifier 2 gives a y scale of 6.
 */
using UnityEngine;

public class MainMenuGameButtonLineHandler : MonoBehaviour
{

	public Transform positionTransform;
	public Transform targetTransform;
	public Transform[] spriteTransforms;
	public float scaleModifier = 1;

	private void LateUpdate()
	{
		transform.position = positionTransform.position;

		float distance = Vector3.Distance(targetTransform.position, transform.position);
		Vector3 targetPos = new Vector3(targetTransform.position.x,
										targetTransform.position.y,
										targetTransform.position.z);
		transform.rotation = Quaternion.LookRotation(targetPos - transform.position, -Vector3.forward);
		
		foreach(Transform spriteTransform in spriteTransforms)
		{
			spriteTransform.localScale = new Vector3(spriteTransform.localScale.x , distance * scaleModifier , spriteTransform.localScale.z);
		}
	}
}
