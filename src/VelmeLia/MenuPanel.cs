/*
 * Base for menu panels. It records whether the panel is shown and broadcasts OnPanelActivated or
 * OnPanelDeactivated to child components when MenuManager shows or hides it.
 */
namespace VelmeLia
{
	using UnityEngine;
	
	public class MenuPanel : SceneBehaviour
	{
		protected bool panelActive;
		
		protected override void Start()
		{
			base.Start();
			
			panelActive = false;
		}
		
		public virtual void PanelActivated()
		{
			panelActive = true;
			BroadcastMessage("OnPanelActivated", SendMessageOptions.DontRequireReceiver);
		}

		public virtual void PanelDeactivated()
		{
			panelActive = false;
			BroadcastMessage("OnPanelDeactivated", SendMessageOptions.DontRequireReceiver);
		}
	}
}
