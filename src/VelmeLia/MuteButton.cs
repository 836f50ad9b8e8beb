/*
 * Ties a toggle to MasterAudio's mute state, where on means sound on, and saves each change.
 * Activating the panel copies the mixer state back into the toggle.
 */
namespace VelmeLia
{
using UnityEngine;

public class MuteButton : MonoBehaviour {
	
	public void ToggledValue()
	{
		if(GameData.Initialized == false)
			return;
		
		//Toggle -> true == sound on, false == mute.
		if (UIToggle.current.value == true) 
		{
			MasterAudio.UnmuteEverything();
		}
		else
		{
			MasterAudio.MuteEverything();
		}
		
		GameData.Save();
	}
	
	public void OnPanelActivated()
	{
		GetComponent<UIToggle>().value = !MasterAudio.MixerMuted;
	}
}
}
