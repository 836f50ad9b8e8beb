/*
 * A collectible that shows its flower texture on start; when the player touches it, it marks the
 * current level's flower collected, awards achievements, hides itself and spawns an explosion.
 */
using UnityEngine;

namespace VelmeLia
{
	public class Flower : SceneBehaviour
	{
		
		public Texture2D flower;
		
		public GameObject ExplosionPrefab;

		protected override void Start()
		{
			base.Start();
			this.renderer.material.mainTexture = this.flower;
		}

		protected override void OnTriggerEnter(Collider c)
		{
			base.OnTriggerEnter(c);
			
			if(c.gameObject == ValmebexPlayer.Instance.gameObject)
			{
				// Collect 1 Achievement
				SocialManager.AwardAchievement(SocialManager.Achievement.Primer);
				// Written before the scan below so this flower counts toward the all-flowers
				// check.
				GameData.worlds[GameData.CurrentWorld].levels[GameData.CurrentLevel].flowerUnlocked = true;
				bool rainbowRoad_Achievement = true;
				// The &= fold stays true only if every level of every world has its flower.
				foreach (DataWrapper.World world in GameData.worlds)
				{
					foreach (DataWrapper.Level level in world.levels)
					{
						rainbowRoad_Achievement &= level.flowerUnlocked;
					}
				}
				if (rainbowRoad_Achievement == true)
				{
					SocialManager.AwardAchievement(SocialManager.Achievement.RainbowRoad);
					// Perfectionist is checked only after RainbowRoad, so it needs all flowers and
					// every sticker pack unlocked.
					bool perfectionist_Achievement = true; // all stickers unlocked
					foreach (bool packUnlocked in GameData.StickerPacksUnlocked)
					{
						perfectionist_Achievement &= packUnlocked;
					}
					if (perfectionist_Achievement == true)
					{
						SocialManager.AwardAchievement(SocialManager.Achievement.Perfectionist);
					}
				}


				this.gameObject.SetActive(false); // hide prefab

				Instantiate(ExplosionPrefab, this.transform.position,  ExplosionPrefab.transform.rotation); // run explosion prefab which brings up objects
			}
		}
	}

}
