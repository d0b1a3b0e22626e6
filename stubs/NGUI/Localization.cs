// Stand-in for NGUI's Localization and UILocalize, written for this project: languages are TextAssets of "key = value" lines.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour {
	static Localization mInst;

	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	// The one kept Localization; an empty one is made when no scene has one.
	public static Localization instance {
		get {
			if (mInst == null) {
				mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInst == null) {
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<Localization>();
				}
			}
			return mInst;
		}
	}

	// Setting it loads the language of that name and relocalises every UILocalize in the scene.
	public string currentLanguage {
		get { return mLanguage; }
		set {
			if (mLanguage == value) return;
			mDictionary.Clear();
			mLanguage = null;
			if (languages != null) {
				foreach (TextAsset asset in languages) {
					if (asset != null && asset.name == value) {
						Load(asset);
						break;
					}
				}
			}
			foreach (UILocalize loc in (UILocalize[])Object.FindObjectsOfType(typeof(UILocalize))) loc.Localize();
		}
	}

	void Awake () {
		if (mInst == null || mInst == this) {
			mInst = this;
			DontDestroyOnLoad(gameObject);
			if (mLanguage == null && languages != null && languages.Length > 0) currentLanguage = languages[0].name;
		} else {
			Destroy(gameObject);
		}
	}

	void OnDestroy () {
		if (mInst == this) mInst = null;
	}

	void Load (TextAsset asset) {
		mLanguage = asset.name;
		foreach (string line in asset.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq < 0 || line.TrimStart().StartsWith("//")) continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	// The text for key in the current language, or the key itself when there is none.
	public string Get (string key) {
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}
}

// Puts the text for key on the UILabel (or the sprite name on the UISprite) of its object.
public class UILocalize : MonoBehaviour {
	public string key;

	bool mStarted = false;

	void Start () {
		mStarted = true;
		Localize();
	}

	void OnEnable () {
		if (mStarted) Localize();
	}

	public void Localize () {
		UILabel label = GetComponent<UILabel>();
		UISprite sprite = GetComponent<UISprite>();
		// With no key, the label's own text is the key.
		if (string.IsNullOrEmpty(key) && label != null) key = label.text;
		string val = string.IsNullOrEmpty(key) ? "" : Localization.instance.Get(key);
		if (label != null) label.text = val;
		else if (sprite != null) sprite.spriteName = val;
	}
}
