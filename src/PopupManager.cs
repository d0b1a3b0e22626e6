/*
 * Single persistent popup controller: Awake keeps the first instance across scene loads and
 * destroys the root of any later one. Show dismisses first, fills the labels, places buttons
 * through AdjustLayout, can disable every other UICamera while recording its state, then turns on
 * the popup camera. Dismiss restores those states and turns the popup cameras off. Confirm and
 * Cancel run the matching event once and then clear both events. The IAP helpers build localized
 * popups; the waiting popup changes to the error popup after 20 seconds.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class PopupManager : MonoBehaviour
{

    public	static	PopupManager		instance;
	public delegate void ActionConfirm();
	public delegate void ActionCancel();
    public enum PopupLayout
    {
        OneButtonPopup,
        TwoButtonsPopup,
        Information,
		About,
		NoButtons
    }
	public UICamera		popupCamera;
	public UICamera		popupTextCamera;
	public GameObject	buttonConfirm;
	public UILabel		labelConfirm;
	public GameObject	buttonCancel;
    public GameObject   buttonFreeCash;
    public Transform[]  buttonPositions;
    public UILabel      title;
    public UILabel      message;
	public UILabel		stillMessage;
	public UIDraggableCamera	draggableCamera;
	public float		sizePopup 			= 320;
	public float		sizeInformation		= 500;
	public float		textPanelDifference = 140;
	
	private UICamera[]	uicameras;
	/// <summary>
	/// Matches uicameras index for index; an empty array means there is nothing to restore.
	/// </summary>
	private	bool[]		cameraStates;
	
    public event    ActionConfirm 			actionConfirm;
    public event    ActionConfirm  			actionCancel;

    void Awake()
    {
		if (instance == null) {
			instance = this;
        	DontDestroyOnLoad(this);
        	DontDestroyOnLoad(transform.root.gameObject);
			// Both popup cameras start disabled, so nothing is drawn until Show.
			popupCamera.cachedCamera.enabled = false;
			popupCamera.enabled = false;
			popupTextCamera.cachedCamera.enabled = false;
			popupTextCamera.enabled = false;
			cameraStates = new bool[0];
		} else {
			// The whole root of a duplicate is removed, not just this component.
			DestroyImmediate(transform.root.gameObject);
		}			
	}
	public void Show(string title,string message,string confirmText,string cancelText,PopupLayout layout, bool disableCameras, bool showFreeCash)
	{
		// Dismissing first restores cameras disabled by an earlier popup, so the loop below
		// records their real states rather than the disabled ones.
		Dismiss();
        this.title.text = title;
        this.message.text = message;
		stillMessage.text = message;
        // The free-cash button appears only outside the Bralevik version and only while the
        // rate-this-game key is not set to 1.
        if (showFreeCash && Constants.version != Constants.VERSION.Bralevik && PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) != 1)
        {
            buttonFreeCash.SetActiveRecursively(true);
            // buttonPositions needs at least four entries: 0 and 1 for two buttons, 2 for a single
            // confirm, 3 for free cash.
            buttonFreeCash.transform.position = buttonPositions[3].position;
        }
        else
        {
            buttonFreeCash.SetActiveRecursively(false);
        }
		labelConfirm.text = confirmText;
		AdjustLayout(layout);
		if (disableCameras) {
			uicameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			cameraStates = new bool[uicameras.Length];
			for (int i = 0; i < uicameras.Length; i++) {
				// Slots for the popup cameras stay false and are skipped when restoring.
				if(uicameras[i] != popupCamera && uicameras[i] != popupTextCamera) {
					cameraStates[i] = uicameras[i].enabled;
					uicameras[i].enabled = false;
				}
			}
		} else {
			cameraStates = new bool[0];
		}
		popupCamera.enabled = true;
		popupCamera.cachedCamera.enabled = true;
		// In the About layout the fixed message is cleared, so the text appears only through the
		// popup text camera.
		if (layout == PopupLayout.About) {
			stillMessage.text = string.Empty;
			popupTextCamera.cachedCamera.enabled = true;
			popupTextCamera.enabled = true;
		}
	}

    public void Dismiss()
    {
		// Stops a pending processing popup or its time-out so neither can appear over whatever is
		// shown next.
		StopCoroutine("ShowProcessing");
		CancelInvoke("ShowIAPError");
		if (cameraStates != null && cameraStates.Length > 0) {
			for (int i = 0; i < uicameras.Length; i++) {
				// Cameras destroyed since Show, for example by a scene change, are skipped.
				if (uicameras[i] == null) {
					continue;
				}
				if (uicameras[i] != popupCamera && uicameras[i] != popupTextCamera && uicameras[i]) {
						uicameras[i].enabled = cameraStates[i];
				}
			}
			// Restored once; a later Dismiss must not apply these states again.
			cameraStates = new bool[0];
		}
        popupCamera.enabled = false;
		popupCamera.cachedCamera.enabled = false;
		popupTextCamera.cachedCamera.enabled = false;
		popupTextCamera.enabled = false;
    }
	
	void AdjustLayout(PopupLayout layout)
	{
		// OneButtonPopup, Information and About currently place buttons the same way; NoButtons
		// hides both.
		switch(layout) {
			case PopupLayout.OneButtonPopup:
	            buttonConfirm.SetActiveRecursively(true);
	            buttonConfirm.transform.position = buttonPositions[2].position;
				buttonCancel.SetActiveRecursively(false);
				break;
			case PopupLayout.TwoButtonsPopup:
	            buttonConfirm.SetActiveRecursively(true);
				buttonCancel.SetActiveRecursively(true);
				buttonConfirm.transform.position = buttonPositions[0].position;
	            buttonCancel.transform.position = buttonPositions[1].position;
				break;
			case PopupLayout.Information:
				buttonConfirm.SetActiveRecursively(true);
				buttonConfirm.transform.position = buttonPositions[2].position;
				buttonCancel.SetActiveRecursively(false);
				break;
			case PopupLayout.About:
				buttonConfirm.SetActiveRecursively(true);
				buttonConfirm.transform.position = buttonPositions[2].position;
				buttonCancel.SetActiveRecursively(false);
				break;
			case PopupLayout.NoButtons:
				buttonConfirm.SetActiveRecursively(false);
				buttonCancel.SetActiveRecursively(false);
				break;
		}
	}

    /// <summary>
    /// Both events are cleared after the call, so a handler serves one answer and never fires for a
    /// later popup.
    /// </summary>
    void Confirm() {
        Dismiss();
        if (actionConfirm != null)
        {
            actionConfirm();
        }
		actionConfirm	= null;
		actionCancel	= null;
    }

    void Cancel() {
        Dismiss();
		if (actionCancel != null)
        {
            actionCancel();
        }
		actionConfirm	= null;
		actionCancel 	= null;
    }
	
	public void TJOfferWall()
	{
		// Does nothing in the Bralevik version. If TapJoy is disabled, it shows the rate popup
		// until the rating key is 1; otherwise it opens the offer wall if a TapJoy instance
		// exists.
		if (Constants.version == Constants.VERSION.Bralevik) {
			return;
		}
		if (Constants.TapJoyDisabled)
		{
            if (PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) != 1)
            {
                actionCancel = null;
                actionConfirm = null;
                PopupRate.instance.Show();
            }
		}
		else
		{
			if (TapJoy.instance)
			{
				TapJoy.instance.ShowOfferWall();
			}
		}
	}

    public void ShowIAPSuccess()
    {
        Dismiss();
        Localization loc = Localization.instance;
        Show(loc.Get("iap_title"), loc.Get("iap_completed"), loc.Get("ok"), string.Empty, PopupLayout.OneButtonPopup,true,false);
    }

    public void ShowIAPError()
    {
        Dismiss();
        Localization loc = Localization.instance;
        Show(loc.Get("iap_title"), loc.Get("iap_failed"), loc.Get("ok"), string.Empty, PopupLayout.OneButtonPopup, true, false);
    }

    public void ShowIAPWaiting()
    {
        Dismiss();
        // Started by name so that Dismiss can stop it with StopCoroutine("ShowProcessing").
        StartCoroutine("ShowProcessing");
    }

    IEnumerator ShowProcessing() {
        yield return new WaitForEndOfFrame();
        Localization loc = Localization.instance;
        // The no-buttons layout leaves the user nothing to press, so only the timed error popup or
        // another Show closes this popup.
        Show(loc.Get("iap_title"), loc.Get("iap_processing"), loc.Get("ok"), string.Empty, PopupLayout.NoButtons, true, false);

		// Show's Dismiss has stopped this coroutine, so the time-out runs as an Invoke.
		Invoke("ShowIAPError", 20.0F);
    }

	void OnDestroy() {
		// Only the registered instance clears the static field, so destroying a duplicate leaves
		// it intact.
		if (instance == this) {
			instance = null;
		}
	}

}
