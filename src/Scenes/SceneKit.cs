using UnityEngine;

/// <summary>
/// Helpers for the scenes built in code: what a Unity scene file would hold is created through these.
/// </summary>
public static class SceneKit {

	/// An object under parent (none: a root), on the parent's layer, at the parent's origin.
	public static GameObject Obj(string name, Transform parent) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition) {
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text) {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// A label whose text comes from the language files.
	public static UILabel LocalizedLabel(string name, Transform parent, string key) {
		UILabel label = Label(name, parent, key);
		label.gameObject.AddComponent<UILocalize>().key = key;
		return label;
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName) {
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// A tappable object: a collider and a UIButtonMessage sending functionName to target.
	public static GameObject Button(string name, Transform parent, GameObject target, string functionName) {
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return go;
	}

	/// A button whose handler takes a value (MapSelect.SelectMap(int), LanguagePanel.SetLanguage(int)).
	public static GameObject Button(string name, Transform parent, GameObject target, string functionName, object argument) {
		GameObject go = Button(name, parent, target, functionName);
		go.GetComponent<UIButtonMessage>().argument = argument;
		return go;
	}

	/// A tappable object whose own script handles OnClick.
	public static T Tappable<T>(string name, Transform parent) where T : Component {
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// A UI camera drawing (and taking taps for) one layer; the objects under it are on that layer.
	/// No UIRoot scales the UI here: a world unit is a pixel, so the camera spans the screen's 640 pixels.
	public static UICamera UICam(string name, Transform parent, int layer) {
		GameObject go = Obj(name, parent);
		go.layer = layer;
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2;
		cam.cullingMask = 1 << layer;
		return go.AddComponent<UICamera>();
	}
}
