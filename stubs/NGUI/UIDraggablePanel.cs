// Stand-in for NGUI's UIDraggablePanel, written for this project: the panel on its object moves by drags.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour {
	public delegate void OnDragFinished ();

	// Which axes a drag moves (NGUI's scale): (1,0,0) horizontal only, (0,1,0) vertical only.
	public Vector3 scale = new Vector3(1f, 1f, 0f);
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragFinished onDragFinished;

	Vector3 mStart;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Awake () {
		mStart = transform.localPosition;
	}

	public void MoveRelative (Vector3 relative) {
		transform.localPosition += relative;
	}

	// There are no clip area or widget sizes here to measure the content, so the panel goes back to
	// where it started, which is where its content is scrolled to the start.
	public void SetDragAmount (float x, float y, bool updateScrollbars) {
		transform.localPosition = mStart;
	}

	// A drag of delta screen units, then its release.
	public void Drag (Vector2 delta) {
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
		if (onDragFinished != null) onDragFinished();
	}
}
