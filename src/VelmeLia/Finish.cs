/*
 * When the player enters the trigger, runs the game manager's finish coroutine and, if AlienTech
 * is still active, hides it and spawns an explosion at its position.
 */
using UnityEngine;

namespace VelmeLia
{
	public class Finish : SceneBehaviour
	{	

		public GameObject AlienTech;
		
		public GameObject ExplosionPrefab;
		
		protected override void OnTriggerEnter(Collider c)
		{
			base.OnTriggerEnter(c);
			
			if(c.gameObject == ValmebexPlayer.Instance.gameObject)
			{
				this.StartCoroutine(GameManager.Instance.Finished());
				if(AlienTech.activeSelf == true)
				{
					AlienTech.SetActive(false);
					Instantiate(ExplosionPrefab, AlienTech.transform.position, ExplosionPrefab.transform.rotation);
				}
			}
		}
	}

}
