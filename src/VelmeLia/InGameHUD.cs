/*
 * Keeps the in-game boost display in step with the player's current boost count. Update calls
 * UpdateBoostUI every frame, but sprites and button animations are only rewritten when the count
 * differs from the last one drawn.
 */
namespace VelmeLia
{
	using UnityEngine;
	
	public class InGameHUD : MenuPanel
	{
		public UISprite[] boosts;
		public GameObject animatedBoostButton;
		
		
		private GameObject boostButtonFullAnimation;
		private GameObject boostButtonEmptyAnimation;
		
		/// <summary>
		/// Last count drawn. PanelActivated resets it to -1, so the next Update redraws unless the
		/// count itself is -1.
		/// </summary>
		private int previousBoostCount = -1;
		
		protected override void Start()
		{
			base.Start();
			
			boostButtonFullAnimation = animatedBoostButton.transform.FindChild("full").gameObject;
			boostButtonEmptyAnimation = animatedBoostButton.transform.FindChild("empty").gameObject;
		}
		
		public override void PanelActivated()
		{
			base.PanelActivated();
			
			previousBoostCount = -1;
		}
	
		protected override void Update()
		{
			base.Update();
			
			UpdateBoostUI();
		}
		
		void UpdateBoostUI()
		{
			if(ValmebexPlayer.Instance.currentBoostCount == previousBoostCount)
				return;
			
			int boostCount = ValmebexPlayer.Instance.currentBoostCount;
		
			for(int i = 0; i < boosts.Length; i++)
			{
				// Sprites below the count show full and the rest empty. For example, a count of 2
				// with three sprites gives full, full, empty.
				boosts[i].spriteName = "boost_" + (i < boostCount ? "full" : "empty");
			}
			
			boostButtonFullAnimation.SetActive(ValmebexPlayer.Instance.currentBoostCount > 0);
			boostButtonEmptyAnimation.SetActive(ValmebexPlayer.Instance.currentBoostCount == 0);
			
			previousBoostCount = boostCount;
		}
	}
}
