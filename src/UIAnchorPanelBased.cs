using UnityEngine;

/// <summary>
/// Attaching this script to a child of a panel will anchor it to a side of the UI camera's pixel area,
/// offset by the position of the given panel. The position is recalculated every frame.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor Panel Based")]
public class UIAnchorPanelBased : MonoBehaviour
{
	/// <summary>
	/// Which side of the camera's pixel area to snap to.
	/// </summary>
	
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}
	
	/// <summary>
	/// Offset relative to the camera's pixel width and height, applied after snapping to the side.
	/// </summary>

	public Vector2 	relativeOffset	= Vector2.zero;
	public bool 	halfPixelOffset	= true;

	/// <summary>
	/// Which side of the camera's pixel area to anchor to.
	/// </summary>

	public Side 	side 			= Side.Center;
	
	/// <summary>
	/// Offset the widget along the Z axis.
	/// </summary>

	public float 	depthOffset 	= 0f;

	/// <summary>
	/// Camera used in NGUI to draw panel.
	/// </summary>
	
	public Camera 	uiCamera;

	/// <summary>
	/// Panel whose position is added to the anchored position.
	/// </summary>

	public UIPanel 	panelContainer;

	private bool mIsWindows;

	/// <summary>
	/// Detect Windows platforms and find the UI camera if none is set.
	/// </summary>

	void OnEnable ()
	{
		// The half-pixel shift below is applied only on Windows editor, player and web player.
		mIsWindows = Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer;

		if ( uiCamera == null ){
			uiCamera = NGUITools.FindCameraForLayer( gameObject.layer  );
		}
	}
	
	/// <summary>
	/// Perform the adjustment.
	/// </summary>
	
	void Update ()
	{
		Rect clip = new Rect();
		
		bool justCalculate = false;
		// Without both a camera and a panel, nothing is moved.
		if ( uiCamera != null && panelContainer != null ){
			justCalculate = true;
			clip = uiCamera.pixelRect;
		}else{
			return;
		}
		Vector3 calculatedPosition= new Vector3();
		calculatedPosition.z 			= depthOffset;
		
		// Centre of the camera's pixel area. A 960x640 rect gives (480, 320).
		float cx 	= ( clip.xMin + clip.xMax ) * 0.5f;
		float cy 	= ( clip.yMin + clip.yMax ) * 0.5f;
		
		calculatedPosition.x 	= cx;
		calculatedPosition.y 	= cy;
		
		if( side != Side.Center ){
			// Horizontal and vertical placement are resolved separately, so corner sides take one
			// edge from each axis.
			if ( side == Side.Right || side == Side.TopRight || side == Side.BottomRight  ){	calculatedPosition.x 	= clip.xMax; }else
			if ( side == Side.Top || side == Side.Center || side == Side.Bottom  ){	calculatedPosition.x 	= cx; }else{calculatedPosition.x = clip.xMin; }
			
			if ( side == Side.Top || side == Side.TopRight || side == Side.TopLeft  ){ calculatedPosition.y 	= clip.yMax; }else
			if ( side == Side.Left || side == Side.Center || side == Side.Right  ){ calculatedPosition.y = cy; }else{ calculatedPosition.y = clip.yMin; }
		}
		
		float width 	= clip.width;
		float height 	= clip.height;
		
		// The offset is a fraction of the camera size. An x of 0.1 on a 960-pixel width moves the
		// point 96 pixels.
		calculatedPosition.x += relativeOffset.x * width;
		calculatedPosition.y += relativeOffset.y * height;

		if ( justCalculate ){
			if (uiCamera.orthographic){
				// Rounds to whole screen pixels for orthographic cameras before converting to
				// world space.
				calculatedPosition.x = Mathf.RoundToInt(calculatedPosition.x);
				calculatedPosition.y = Mathf.RoundToInt(calculatedPosition.y);
				if (halfPixelOffset && mIsWindows)
				{
					calculatedPosition.x -= 0.5f;
					calculatedPosition.y += 0.5f;
				}
			}
			// z carries depthOffset into the conversion as the distance from the camera.
			calculatedPosition = uiCamera.ScreenToWorldPoint(calculatedPosition); 
			// Adding the panel's world position makes the element follow the panel as it moves.
			calculatedPosition = panelContainer.cachedTransform.position + calculatedPosition;
			// Assigns only on change, so an unchanged anchor does not touch the transform every
			// frame.
			if (transform.position != calculatedPosition ){
				transform.position = calculatedPosition;
			}
		}else{
			calculatedPosition.x = Mathf.RoundToInt(calculatedPosition.x);
			calculatedPosition.y = Mathf.RoundToInt(calculatedPosition.y);
			if (transform.localPosition != calculatedPosition)
				transform.localPosition = calculatedPosition;
		}
	}
}
