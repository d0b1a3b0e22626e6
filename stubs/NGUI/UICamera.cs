// Stand-in for NGUI's UICamera and NGUITools, written for this project: the host's taps, drags and screen text go through here.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// On a camera object: taps reach objects on the layers that camera draws, inside its pixelRect, while this component is enabled.
public class UICamera : MonoBehaviour {
	public Camera cachedCamera { get { return camera; } }

	// Taps the active object NAME (or a path ending in NAME); null when it was clicked, else why not.
	public static string Click (string name) {
		GameObject go;
		string error = Reach(name, out go);
		if (error != null) return error;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return null;
	}

	// Drags the UIDraggablePanel of the active object NAME (on it or a parent) by (dx, dy).
	public static string Drag (string name, float dx, float dy) {
		GameObject go;
		string error = Reach(name, out go);
		if (error != null) return error;
		Transform t = go.transform;
		while (t != null && t.GetComponent<UIDraggablePanel>() == null) t = t.parent;
		if (t == null) return name + " has no draggable panel";
		UIDraggablePanel panel = t.GetComponent<UIDraggablePanel>();
		if (!panel.enabled) return name + ": its draggable panel is disabled";
		panel.Drag(new Vector2(dx, dy));
		return null;
	}

	// The loaded scene's name, then "path: text" for each active, enabled label and "path: [spriteName]"
	// for each active, enabled sprite, in hierarchy order.
	public static string ScreenText () {
		StringBuilder sb = new StringBuilder();
		sb.Append(Application.loadedLevelName).Append('\n');
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in (Transform[])Object.FindObjectsOfType(typeof(Transform))) {
			if (!roots.Contains(t.root)) roots.Add(t.root);
		}
		foreach (Transform root in roots) Write(sb, root);
		return sb.ToString();
	}

	static void Write (StringBuilder sb, Transform t) {
		if (t.gameObject.active) {
			foreach (UIWidget w in t.GetComponents<UIWidget>()) {
				if (!Visible(w)) continue;
				UILabel label = w as UILabel;
				UISprite sprite = w as UISprite;
				if (label != null) sb.Append(Path(t)).Append(": ").Append((label.text ?? "").Replace("\n", "\\n")).Append('\n');
				else if (sprite != null) sb.Append(Path(t)).Append(": [").Append(sprite.spriteName).Append("]\n");
			}
		}
		for (int i = 0; i < t.childCount; i++) Write(sb, t.GetChild(i));
	}

	// Drawn: enabled, not faded out and on screen.
	static bool Visible (UIWidget w) {
		return w.enabled && w.alpha > 0f && OnScreen(w.transform, false);
	}

	// Under no disabled panel, and its position, through an enabled camera that draws its layer (for taps:
	// one with an enabled UICamera), falls inside that camera's pixelRect.
	static bool OnScreen (Transform t, bool taps) {
		for (Transform p = t; p != null; p = p.parent) {
			UIPanel panel = p.GetComponent<UIPanel>();
			if (panel != null && !panel.enabled) return false;
		}
		foreach (Camera cam in (Camera[])Object.FindObjectsOfType(typeof(Camera))) {
			if (!cam.enabled || (cam.cullingMask & (1 << t.gameObject.layer)) == 0) continue;
			UICamera ui = cam.GetComponent<UICamera>();
			if (taps && (ui == null || !ui.enabled)) continue;
			if (cam.pixelRect.Contains(cam.WorldToScreenPoint(t.position))) return true;
		}
		return false;
	}

	static string Path (Transform t) {
		return (t.parent == null) ? t.name : Path(t.parent) + "/" + t.name;
	}

	// The first active object called name that takes taps: an enabled collider, on screen for an enabled UICamera.
	static string Reach (string name, out GameObject found) {
		found = null;
		bool any = false;
		foreach (Transform t in (Transform[])Object.FindObjectsOfType(typeof(Transform))) {
			if (t.name != name && !(name.Contains("/") && ("/" + Path(t)).EndsWith("/" + name))) continue;
			any = true;
			if (t.collider != null && t.collider.enabled && OnScreen(t, true)) {
				found = t.gameObject;
				return null;
			}
		}
		return any ? name + " is blocked" : "no active object " + name;
	}
}

public static class NGUITools {
	// The first active camera that draws this layer.
	public static Camera FindCameraForLayer (int layer) {
		foreach (Camera cam in (Camera[])Object.FindObjectsOfType(typeof(Camera))) {
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}
}
