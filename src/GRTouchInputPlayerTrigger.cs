/*
 * Keeps this object laid over the player on screen: each LateUpdate it sizes and places the object
 * in the GUI camera's space to match where the player appears in the world camera. The size is the
 * viewport extent of the eight corners of the player renderer's bounds, scaled by the reference
 * transform. The position is the player's viewport point mapped through the GUI camera.
 */
using UnityEngine;

public class GRTouchInputPlayerTrigger : MonoBehaviour
{
	public Transform playerTransform;
	public Transform referenceTransform;
	
	public Renderer playerRenderer;
	
	public Camera guiCamera;
	public Camera worldCamera;
	
	/// <summary>
	/// LateUpdate runs after every Update, so the player's position for this frame is already final
	/// when it is read.
	/// </summary>
	void LateUpdate()
	{
		// Viewport units are fractions of the screen: a player spanning x 0.4 to 0.6 gives a width
		// of 0.2.
		Vector3 modifiedScale = BoundsToViewportSize( playerRenderer.bounds, worldCamera );
		
		// Scales by the reference transform's scale, so a width of 0.2 with a reference x scale of
		// 2 becomes 0.4; depth is always fixed at 0.1, whatever the measured depth.
		modifiedScale = new Vector3( modifiedScale.x * referenceTransform.localScale.x, modifiedScale.y * referenceTransform.localScale.y, 0.1f );
		
		transform.localScale = modifiedScale;
		
		Vector3 playerScreenPosition = worldCamera.WorldToViewportPoint( playerTransform.position );
		
		// The viewport z is the distance from the world camera; multiplying by float.Epsilon
		// reduces it to nearly zero, so the GUI point is taken at the GUI camera's own depth.
		playerScreenPosition.z *= float.Epsilon;
		
		Vector3 playerWorldPosition = guiCamera.ViewportToWorldPoint( playerScreenPosition );
		
		transform.position = playerWorldPosition;
	}
	
	
	
	/// <summary>
	/// Projects all eight corners of the world-space box, since under perspective any corner can be
	/// the extreme one. It returns max minus min per axis; z is the spread of camera distances in
	/// world units, which the caller replaces.
	/// </summary>
	private Vector3 BoundsToViewportSize( Bounds bounds, Camera camera)
	{
		
		Vector3	topRightFront		=	bounds.center;		topRightFront.x		+=	bounds.extents.x;			topRightFront.y		+=	bounds.extents.y;				topRightFront.z		+=	bounds.extents.z;
		Vector3	topLeftFront		=	bounds.center;		topLeftFront.x		-=	bounds.extents.x;			topLeftFront.y		+=	bounds.extents.y;				topLeftFront.z		+=	bounds.extents.z;
		Vector3	bottomRightFront	=	bounds.center;		bottomRightFront.x	+=	bounds.extents.x;			bottomRightFront.y	-=	bounds.extents.y;				bottomRightFront.z	+=	bounds.extents.z;
		Vector3	bottomLeftFront		=	bounds.center;		bottomLeftFront.x	-=	bounds.extents.x;			bottomLeftFront.y	-=	bounds.extents.y;				bottomLeftFront.z	+=	bounds.extents.z;
		
		Vector3	topRightBack		=	bounds.center;		topRightBack.x		+=	bounds.extents.x;			topRightBack.y		+=	bounds.extents.y;				topRightBack.z		-=	bounds.extents.z;
		Vector3	topLeftBack			=	bounds.center;		topLeftBack.x		-=	bounds.extents.x;			topLeftBack.y		+=	bounds.extents.y;				topLeftBack.z		-=	bounds.extents.z;
		Vector3	bottomRightBack		=	bounds.center;		bottomRightBack.x	+=	bounds.extents.x;			bottomRightBack.y	-=	bounds.extents.y;				bottomRightBack.z	-=	bounds.extents.z;
		Vector3	bottomLeftBack		=	bounds.center;		bottomLeftBack.x	-=	bounds.extents.x;			bottomLeftBack.y	-=	bounds.extents.y;				bottomLeftBack.z	-=	bounds.extents.z;
		
		Vector3 viewTopRightFront		= 	camera.WorldToViewportPoint(topRightFront);
		Vector3 viewTopLeftFront		= 	camera.WorldToViewportPoint(topLeftFront);
		Vector3 viewBottomRightFront	= 	camera.WorldToViewportPoint(bottomRightFront);
		Vector3 viewBottomLeftFront		= 	camera.WorldToViewportPoint(bottomLeftFront);
		
		Vector3 viewTopRightBack		= 	camera.WorldToViewportPoint(topRightBack);
		Vector3 viewTopLeftBack			=	camera.WorldToViewportPoint(topLeftBack);
		Vector3 viewBottomRightBack		=	camera.WorldToViewportPoint(bottomRightBack);
		Vector3 viewBottomLeftBack		= 	camera.WorldToViewportPoint(bottomLeftBack);

		float maxX = Mathf.Max(viewTopRightFront.x, viewTopLeftFront.x, viewBottomRightFront.x, viewBottomLeftFront.x, viewTopRightBack.x, viewTopLeftBack.x, viewBottomRightBack.x, viewBottomLeftBack.x);
		float maxY = Mathf.Max(viewTopRightFront.y, viewTopLeftFront.y, viewBottomRightFront.y, viewBottomLeftFront.y, viewTopRightBack.y, viewTopLeftBack.y, viewBottomRightBack.y, viewBottomLeftBack.y);
		float maxZ = Mathf.Max(viewTopRightFront.z, viewTopLeftFront.z, viewBottomRightFront.z, viewBottomLeftFront.z, viewTopRightBack.z, viewTopLeftBack.z, viewBottomRightBack.z, viewBottomLeftBack.z);
		
		float minX = Mathf.Min(viewTopRightFront.x, viewTopLeftFront.x, viewBottomRightFront.x, viewBottomLeftFront.x, viewTopRightBack.x, viewTopLeftBack.x, viewBottomRightBack.x, viewBottomLeftBack.x);
		float minY = Mathf.Min(viewTopRightFront.y, viewTopLeftFront.y, viewBottomRightFront.y, viewBottomLeftFront.y, viewTopRightBack.y, viewTopLeftBack.y, viewBottomRightBack.y, viewBottomLeftBack.y);
		float minZ = Mathf.Min(viewTopRightFront.z, viewTopLeftFront.z, viewBottomRightFront.z, viewBottomLeftFront.z, viewTopRightBack.z, viewTopLeftBack.z, viewBottomRightBack.z, viewBottomLeftBack.z);

		return new Vector3(maxX - minX, maxY - minY, maxZ - minZ);
	}
	
}
