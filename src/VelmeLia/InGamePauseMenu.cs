/*
 * Pause panel that only has the base MenuPanel active-state tracking.
 */
namespace VelmeLia
{
	using UnityEngine;
	
	public class InGamePauseMenu : MenuPanel
	{
		
	}
}
