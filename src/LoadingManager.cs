using UnityEngine;

/// <summary>
/// Kept across scenes: shows the loading panel while a scene loads, until the new scene dismisses it.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public static LoadingManager instance;
	
	public GameObject loadingPanel;
	public bool isLoading;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			loadingPanel.SetActiveRecursively(false);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void StartLoading(string scene)
	{
		isLoading = true;
		loadingPanel.SetActiveRecursively(true);
		Application.LoadLevel(scene);
	}
	
	public void Dismiss()
	{
		isLoading = false;
		loadingPanel.SetActiveRecursively(false);
	}
}
