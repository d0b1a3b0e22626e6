/*
 * On click, dispatches on eventKind; TWITTER_POST calls TwitterLoginPost on the Twitter plugin
 * singleton with a fixed message string.
 */
using UnityEngine;

public class PluginEventButton : MonoBehaviour 
{
	public enum PLUGIN_EVENT
	{
		FACEBOOK_POST,
		TWITTER_POST
	}
	
	public PLUGIN_EVENT eventKind;

	void OnClick () 
	{
		switch(eventKind)
		{
			case PLUGIN_EVENT.FACEBOOK_POST:
				break;
			case PLUGIN_EVENT.TWITTER_POST:
				TwitterPlugin.instance.TwitterLoginPost("message");
				break;
		}
	}
}
