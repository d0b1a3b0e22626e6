/*
 * Clicking shows panelToShow by enabling it and moving it to displayPosition, while each panel in
 * contentToHide is moved to disposePosition and disabled.
 */
using UnityEngine;

public class ChangePanel : MonoBehaviour 
{
	public UIPanel panelToShow;
	public UIPanel[] contentToHide;
	
	public Vector3 displayPosition = Vector3.zero;
	public Vector3 disposePosition = new Vector3(-5000,-5000,-5000);
	
	void OnClick()
	{		
		ShowPanel();
	}
	
	public void ShowPanel()
	{
		panelToShow.enabled = true;
		
		panelToShow.cachedTransform.localPosition = displayPosition;
		
		for(int i = 0;i < contentToHide.Length; i++)
		{
			contentToHide[i].cachedTransform.localPosition = disposePosition;
			contentToHide[i].enabled = false;
		}
	}
}
