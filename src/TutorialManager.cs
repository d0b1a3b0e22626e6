/*
 * Shows one-time tutorial popups that pause the game until they are dismissed. Each tutorial
 * method checks a GameKeys flag, records it, opens the popup through one of two ShowTutorial
 * overloads (centred text, or text beside an icon) and may queue animations that Update replays
 * every frame. The popup button sends the message named in buttonMessage.functionName, so one
 * popup can chain to another: movement leads to control settings, which closes through
 * DismissSlide. DismissTutorial resets the animations, restores timeScale and hides the panel.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
	
	/// <summary>
	/// Only the first instance to wake is registered; later ones log a warning and stay in the
	/// scene.
	/// </summary>
	public static TutorialManager instance;
	
	public UIPanel panelTutorial;
	public UILabel labelTutorialInformation;
	public UISprite spriteTutorialIcon;
	public UISprite spriteTutorialIconBackground;
	public UIButtonMessage buttonMessage;
	
	public Transform centerPivot;
	public Transform offsetPivot;
    public GameObject[] tutorialMovementAnimations;
    public GameObject[] tutorialTimeDistanceAnimations;
    public GameObject[] tutorialNitroJumpAnimations;
    public GameObject[] tutorialSlideAnimations;

	/// <summary>
	/// Label line widths for the centred layout and for the layout beside an icon.
	/// </summary>
	private int centerWidth = 472;
	private int offsetWidth = 392;
    
	private string spritenameVacuum = "power_up_vacuum";
	private string spritenameEnergyDrink = "power_up_invencibilty";
	private string spritenameSpeedBoost = "speed_boost";
	private string spritenameCash = "cash_icon01";
	private string spritenameTurbo = "icon_turbo";
	private string spritenameSettings = "option_button01";
    /// <summary>
    /// Indexed by GameKeys.GetControlScheme(), so the scheme must be 0, 1 or 2.
    /// </summary>
    private string[] spritenameControls = new string[3] { 
		"button_popup_control_tilt", 
		"button_popup_control_tap",
		"button_popup_control_swipe"
	};

	/// <summary>
	/// Read from GameKeys once in Awake and then tracked in memory.
	/// </summary>
	private bool showCashTutorial = true;
	/// <summary>
	/// Animations replayed by Update while a popup is open; emptied on dismiss.
	/// </summary>
	private System.Collections.Generic.List<Animation> idleAnimations = new System.Collections.Generic.List<Animation>();
	
	// Use this for initialization
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			// The popup button sends this message name, and some tutorial methods replace it to
			// chain popups.
			buttonMessage.functionName = "DismissTutorial";
			
			showCashTutorial = GameKeys.GetTutorial( GameConstants.Tutorial_Cash ) == 0;
			panelTutorial.gameObject.SetActiveRecursively( false );
		}
		else 
		{
			Debug.LogWarning("Removing ambiguous TutorialManager");
		}
	}

	public void ShowTutorial( string information )
	{	
		#region Show Popup Background
		panelTutorial.gameObject.SetActiveRecursively( true );
		labelTutorialInformation.cachedTransform.position = centerPivot.position;
		labelTutorialInformation.text = Localization.instance.Get ( information );
		labelTutorialInformation.lineWidth = centerWidth;
		spriteTutorialIcon.enabled = false;
		spriteTutorialIconBackground.enabled = false;
		
		panelTutorial.enabled = true;
		panelTutorial.cachedTransform.localPosition = Vector3.zero;
		#endregion

		// Gameplay stays frozen until DismissTutorial sets timeScale back to 1.
		Time.timeScale = 0;
	}
	
	public void ShowTutorial( string information, string spriteIconName )
	{	
		panelTutorial.gameObject.SetActiveRecursively( true );
		labelTutorialInformation.cachedTransform.position = offsetPivot.position;
		labelTutorialInformation.text = Localization.instance.Get( information );
		labelTutorialInformation.lineWidth = offsetWidth;
		
		spriteTutorialIcon.enabled = true;
		spriteTutorialIcon.spriteName = spriteIconName;
		spriteTutorialIconBackground.enabled = true;
		
		spriteTutorialIcon.MakePixelPerfect();
		
		panelTutorial.enabled = true;
		panelTutorial.cachedTransform.localPosition = Vector3.zero;

		Time.timeScale = 0;
	}
	
	private void DismissTutorial()
	{
		panelTutorial.enabled = false;
		// The panel is disabled and also moved far off-screen.
		panelTutorial.cachedTransform.localPosition = new Vector3(3000, 3000, 3000);

        for (int i = 0; i < idleAnimations.Count; i++)
        {
			// Restores scale 1 on each animated object before the list is cleared.
			idleAnimations[i].transform.localScale = Vector3.one;
        }

        idleAnimations.Clear();
		Time.timeScale = 1;
		
		panelTutorial.gameObject.SetActiveRecursively( false );
	}
	
	public void ShowControlSettingsTutorial()
	{
		ShowTutorial(GameConstants.Tutorial_Control_Settings, spritenameSettings);
		// Nothing sets functionName back, so after this call every later popup also closes through
		// DismissSlide.
		buttonMessage.functionName = "DismissSlide";
	}
	#region Tutorials
	public void ShowMovementTutorial()
	{
		// A flag of 1 means already shown. It is set right after the popup opens, so each tutorial
		// appears only once.
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Movements) == 1)
			return;
		
		int tutorialId = GameKeys.GetControlScheme();
		
		// Both the text key and the icon follow the control scheme; e.g. scheme 1 uses the
		// movement key with "1" appended and the tap icon.
		ShowTutorial ( GameConstants.Tutorial_Movements + tutorialId, spritenameControls[tutorialId] );

		for (int i = 0; i < tutorialMovementAnimations.Length; i++)  
			idleAnimations.Add( tutorialMovementAnimations[i].animation );

		// Pressing the button now opens the control-settings popup instead of closing.
		buttonMessage.functionName = "ShowControlSettingsTutorial";

		GameKeys.SetTutorial( GameConstants.Tutorial_Movements );
	}
	
	public void ShowTimeDistanceTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Time_Distance) == 1)
			return;
		
		ShowTutorial ( GameConstants.Tutorial_Time_Distance );

        for (int i = 0; i < tutorialTimeDistanceAnimations.Length; i++)  
            idleAnimations.Add( tutorialTimeDistanceAnimations[i].animation );
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Time_Distance );
	}
	
	public void ShowNitroJumpTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Jump_Nitro) == 1)
			return;
		
		int tutorialId = GameKeys.GetControlScheme();
		
		ShowTutorial ( GameConstants.Tutorial_Jump_Nitro + tutorialId );
		
		for (int i = 0; i < tutorialNitroJumpAnimations.Length; i++)  
			idleAnimations.Add( tutorialNitroJumpAnimations[i].animation );
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Jump_Nitro );
	}
	
	public void ShowSlideTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Slide) == 1)
			return;
		
		int tutorialId = GameKeys.GetControlScheme();
		
		ShowTutorial ( GameConstants.Tutorial_Slide + tutorialId );
		
		for (int i = 0; i < tutorialSlideAnimations.Length; i++)  
		{
			idleAnimations.Add( tutorialSlideAnimations[i].animation );
			// The slide hint sprites become visible here and are hidden again in DismissSlide.
			tutorialSlideAnimations[i].GetComponentInChildren<UISprite>().alpha = 1;
		}
		
		buttonMessage.functionName = "DismissSlide";
		GameKeys.SetTutorial( GameConstants.Tutorial_Slide );
	}
	
	private void DismissSlide()
	{
		for (int i = 0; i < tutorialSlideAnimations.Length; i++)  
			tutorialSlideAnimations[i].GetComponentInChildren<UISprite>().alpha = 0;
		
		DismissTutorial();
	}
	
	public void ShowVacuumTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Vacuum) == 1)
			return;
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Vacuum );
		ShowTutorial(GameConstants.Tutorial_Vacuum, spritenameVacuum);
	}
	
	public void ShowEnergyDrinkTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Energy_Drink) == 1)
			return;
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Energy_Drink );
		ShowTutorial(GameConstants.Tutorial_Energy_Drink, spritenameEnergyDrink);
	}
	
	public void ShowSpeedBoostTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Speed_Boost) == 1)
			return;
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Speed_Boost );
		ShowTutorial(GameConstants.Tutorial_Speed_Boost, spritenameSpeedBoost);
	}
	
	public void ShowCashTutorial()
	{
		// Uses the in-memory flag, which is cleared below, so the cash popup shows once per scene
		// load even before GameKeys is read again.
		if (!showCashTutorial)
			return;
		
		GameKeys.SetTutorial( GameConstants.Tutorial_Cash );
		showCashTutorial = false;
		ShowTutorial(GameConstants.Tutorial_Cash, spritenameCash);
	}
	
	public void ShowTurboTutorial()
	{
		if (GameKeys.GetTutorial(GameConstants.Tutorial_Turbo) == 1)
			return;
		
		ShowTutorial(GameConstants.Tutorial_Turbo, spritenameTurbo);
		GameKeys.SetTutorial( GameConstants.Tutorial_Turbo );
	}
	#endregion
	
	private void Update()
	{
        //Iterate de Resquests of Idle Animations...
        if (idleAnimations.Count <= 0) return;
		
		// Restarts every queued animation forward each frame for as long as the list is non-empty.
		for (int i = 0; i < idleAnimations.Count; i++)
			ActiveAnimation.Play(idleAnimations[i].animation, AnimationOrTween.Direction.Forward);
	}
}
