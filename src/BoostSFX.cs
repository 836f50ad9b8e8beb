/*
 * OnBoostActivate shows Spray and Ring and restarts a countdown from EffectDuration; while Spray
 * is active, Update subtracts frame time and hides both objects once the countdown reaches zero.
 */
using UnityEngine;

public class BoostSFX : MonoBehaviour
{
  public GameObject Spray;
  public GameObject Ring;
  public float EffectDuration = 0.5f;
  private float effectDuration;

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    if (Spray.activeSelf)
    {
      effectDuration -= Time.deltaTime;
      if (effectDuration <= 0)
      {
        effectDuration = 0;
        Spray.SetActive(false);
        Ring.SetActive(false);
      }
    }
  }

  void OnBoostActivate()
  {
    effectDuration = EffectDuration;
    Spray.SetActive(true);
    Ring.SetActive(true);
  }
}
