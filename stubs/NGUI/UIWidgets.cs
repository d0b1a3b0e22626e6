// Stand-in for NGUI's widgets and panel (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite, UITexture, UIPanel), written for this project: state only, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { return transform; } }

	// There is no atlas or font to measure, so a widget keeps the size it has.
	public virtual void MakePixelPerfect () {
	}
}

public class UILabel : UIWidget {
	public string text = "";
	public int lineWidth;
	public UIFont font;
}

// A font: blank here, a name only.
public class UIFont : Object {
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UISlicedSprite : UISprite {
}

public class UIFilledSprite : UISprite {
	public float fillAmount = 1f;
}

public class UITexture : UIWidget {
	public Material material;
}

public class UIPanel : MonoBehaviour {
	public Transform cachedTransform { get { return transform; } }
}
