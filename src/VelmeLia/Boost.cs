/*
 * A pickup: when the player's collider enters the trigger, it grants the player a boost, hides
 * itself and spawns an explosion at its position with the prefab's own rotation.
 */
using UnityEngine;

namespace VelmeLia
{
  public class Boost : SceneBehaviour
  {
    public GameObject ExplosionPrefab;

    protected override void OnTriggerEnter(Collider c)
    {
      base.OnTriggerEnter(c);
      var go = c.gameObject;
      if (go == ValmebexPlayer.Instance.gameObject)
      {
        ValmebexPlayer.Instance.AddBoost();
        gameObject.SetActive(false);
        Instantiate(ExplosionPrefab, transform.position, ExplosionPrefab.transform.rotation);
      }
    }
  }
}
