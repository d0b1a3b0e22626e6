using UnityEngine;

public class AutoReposition : MonoBehaviour 
{
	public UIDraggablePanel painel;	// The scroll view panel that houses this grid
	// Use this for initialization
	void Start () 
	{
		GetComponent<UIGrid>().Reposition();
		// Scrolls the panel back to its start after the grid is laid out.
		painel.SetDragAmount(0f,0f,false);
		if (Application.loadedLevelName == "MainMenu")
			gameObject.SetActiveRecursively(false);
	}

}
