// Stand-in for NGUI's UIGrid, written for this project: lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement {
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	bool mStarted = false;

	void Start () {
		mStarted = true;
		Reposition();
	}

	void Update () {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	// Children go from (0,0) along x (Horizontal) or down y (Vertical), a new line after maxPerLine; z is kept.
	public void Reposition () {
		if (!mStarted) {
			repositionNow = true;
			return;
		}
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.active) continue;
			float z = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal) t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			else t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				y++;
			}
		}
	}
}
