/*
 * Restarts the scene when an object tagged Player enters this trigger, unless the finish was
 * reached.
 */
using UnityEngine;

namespace VelmeLia
{
	public class FallColliderTrigger : SceneBehaviour
	{
		protected override void OnTriggerEnter(Collider c)
		{
			base.OnTriggerEnter(c);
			if(c.tag == "Player" && !GameManager.Instance.reachedFinish)
			{
				GameManager.Instance.RestartScene();
			}
		}
	}

}
