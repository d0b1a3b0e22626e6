/*
 * Keeps a single persistent instance holding master, music and effects volumes, loads them from
 * PlayerPrefs in Start and saves each change as it is set. Until Start runs, all three read as 1.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	public static AudioManager instance;
	
	float mainVolume = 1.0f;
	float musicVolume = 1.0f;
	float sfxVolume = 1.0f;
	
	void Awake() 
	{
		// The first instance survives scene loads. Any later copy destroys its own GameObject.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	void Start() 
	{
		mainVolume = PlayerPrefs.GetFloat( GameKeys.MAIN_VOLUME, 1f);
		musicVolume = PlayerPrefs.GetFloat( GameKeys.MUSIC_VOLUME, 1f);
		sfxVolume = PlayerPrefs.GetFloat( GameKeys.SFX_VOLUME, 1f);
	}
	
	public float GetMainVolume()
	{
		return mainVolume;
	}
	
	public void SetMainVolume( float volume ) 
	{
		mainVolume = volume;
		PlayerPrefs.SetFloat( GameKeys.MAIN_VOLUME, volume );
	}
	
	public float GetMusicVolume()
	{
		// The stored music level is scaled by the master level, for example 0.5 × 0.8 = 0.4.
		// GetSFXVolume works the same way.
		return musicVolume * mainVolume;
	}
	
	public void SetMusicVolume( float volume ) 
	{
		musicVolume = volume;
		PlayerPrefs.SetFloat( GameKeys.MUSIC_VOLUME, volume );
	}
	
	public float GetSFXVolume() 
	{
		return sfxVolume * mainVolume;
	}
	
	public void SetSFXVolume( float volume ) 
	{
		sfxVolume = volume;
		PlayerPrefs.SetFloat( GameKeys.SFX_VOLUME, volume );
	}
	
	void Update()
	{	
	}
	
	void OnDestroy()
	{
		// The check stops a destroyed duplicate from clearing the live instance.
		if (instance == this) {
			instance = null;
		}
	}
}
