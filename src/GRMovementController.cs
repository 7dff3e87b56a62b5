/*
 * While a touch is held and the player's gravity matches this controller's direction, each physics
 * step passes the touch position to MoveCharacter, first offset by half this object's scale and
 * then divided by 80.
 */
using UnityEngine;

public class GRMovementController : MonoBehaviour {
	public GRPlayerController playerController;
	public GRPlayerController.GravityDirection direction = GRPlayerController.GravityDirection.Down;
	
	Vector2 targetPosition = Vector2.zero;
	bool isTouching = false;
	
	void OnPress (bool isDown) {
		isTouching = isDown;
		if(isDown) {
			targetPosition = UICamera.currentTouch.pos;
		}
	}
	
	void OnDrag() {
		targetPosition = UICamera.currentTouch.pos;
	}

	void FixedUpdate () {
		if(isTouching && playerController.currentDirection == direction) {
			playerController.MoveCharacter((targetPosition - new Vector2(transform.localScale.x, transform.localScale.y) * 0.5f) / 80.0f);
		}
	}
}
