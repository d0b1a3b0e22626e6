/*
 * Keeps a draggable panel inside a min/max box. When a drag finishes, the panel's local position
 * is clamped on each enabled axis, and the panel is moved by the difference. Start can derive the
 * maximum from the grid's cell size, its child count and maxPerLine, so minValue must already hold
 * its inspector value when Start runs.
 */
using UnityEngine;

public class DraggablePanelLimiter : MonoBehaviour
{
	public	UIDraggablePanel	draggablePanel;
	public	UIGrid				grid;
	public	Vector3 			minValue;
	public	Vector3 			maxValue;
	public	bool				limitVertical;
	public	bool				limitHorizontal;
	public  bool				limitBasedOnGridCellSizeAndCont = true;
	
	void OnEnable () {
		// The handler is added on enable and removed on disable, so a disabled limiter never
		// adjusts the panel.
		draggablePanel.onDragFinished += AdjustPosition;
	}
	
	void OnDisable () {
		draggablePanel.onDragFinished -= AdjustPosition;
	}
	
	// Limit min and max values based on cell width or height (depends on arrangement) and grid child count
	void Start () {
		if ( limitBasedOnGridCellSizeAndCont && grid != null ){
			if (grid.arrangement == UIGrid.Arrangement.Vertical ){
				// Example: cellHeight 100, five children and minValue.y -20 give maxValue.y = 100
				// * 4 + 20 = 420.
				maxValue.y = grid.cellHeight * ( grid.transform.childCount - 1 ) - minValue.y;
				maxValue.x = grid.cellWidth * grid.maxPerLine - minValue.x;
			}else{
				maxValue.x = grid.cellWidth * ( grid.transform.childCount - 1 ) - minValue.x;
				maxValue.y = grid.cellHeight * grid.maxPerLine - minValue.y;
			}
		}
	}
	
	void AdjustPosition ()
	{
		Vector3 newPosition = draggablePanel.panel.cachedTransform.localPosition;
		
		if ( limitVertical ){
			newPosition.y = Mathf.Clamp(newPosition.y, minValue.y, maxValue.y);
		}
		if ( limitHorizontal ){
			newPosition.x = Mathf.Clamp(newPosition.x, minValue.x, maxValue.x);
		}

		// Only x and y are corrected; z is always left unchanged.
		Vector3 moveAmount = new Vector3( newPosition.x - draggablePanel.panel.cachedTransform.localPosition.x , newPosition.y - draggablePanel.panel.cachedTransform.localPosition.y , 0);
		if ( moveAmount.x != 0 || moveAmount.y != 0 ){
			// Prevent bumping by cleaning current momentum while changing direction
			draggablePanel.currentMomentum = Vector3.zero;
		}

		// This runs even when moveAmount is zero, which leaves the panel where it is.
		draggablePanel.MoveRelative(moveAmount);
	}
}
