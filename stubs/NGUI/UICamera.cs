// Stand-in for NGUI's UICamera and NGUITools, written for this project: the host's taps, drags and screen text go through here.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// On a camera object: taps reach objects on the layers that camera draws while this component is enabled.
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

	// Drawn: enabled, not faded out, under no disabled panel, on a layer an enabled camera draws.
	static bool Visible (UIWidget w) {
		if (!w.enabled || w.alpha <= 0f) return false;
		for (Transform p = w.transform; p != null; p = p.parent) {
			UIPanel panel = p.GetComponent<UIPanel>();
			if (panel != null && !panel.enabled) return false;
		}
		foreach (Camera cam in (Camera[])Object.FindObjectsOfType(typeof(Camera))) {
			if (cam.enabled && (cam.cullingMask & (1 << w.gameObject.layer)) != 0) return true;
		}
		return false;
	}

	static string Path (Transform t) {
		return (t.parent == null) ? t.name : Path(t.parent) + "/" + t.name;
	}

	// The first active object called name that takes taps: an enabled collider and an enabled UICamera for its layer.
	static string Reach (string name, out GameObject found) {
		found = null;
		bool any = false;
		foreach (Transform t in (Transform[])Object.FindObjectsOfType(typeof(Transform))) {
			if (t.name != name && !(name.Contains("/") && ("/" + Path(t)).EndsWith("/" + name))) continue;
			any = true;
			if (t.collider != null && t.collider.enabled && Listening(t.gameObject.layer)) {
				found = t.gameObject;
				return null;
			}
		}
		return any ? name + " is blocked" : "no active object " + name;
	}

	static bool Listening (int layer) {
		foreach (UICamera cam in (UICamera[])Object.FindObjectsOfType(typeof(UICamera))) {
			Camera c = cam.cachedCamera;
			if (cam.enabled && c != null && c.enabled && (c.cullingMask & (1 << layer)) != 0) return true;
		}
		return false;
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
