// Stand-in for NGUI's UIButtonMessage, UIImageButton, UIScrollBar, UISlider and UIDraggableCamera, written for this project from the scripts' calls.
using UnityEngine;

// On a click, sends functionName to target (its own object when none), with argument when the scene gives one.
public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName = "OnClick";
	public object argument;

	void OnClick () {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		if (argument == null) go.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(functionName, argument, SendMessageOptions.DontRequireReceiver);
	}
}

// The sprite names a button shows. There is no hover or press here.
public class UIImageButton : MonoBehaviour {
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIScrollBar : MonoBehaviour {
	public float scrollValue;
}

public class UISlider : MonoBehaviour {
	public float sliderValue = 1f;
}

public class UIDraggableCamera : MonoBehaviour {
}
