/*
 * Each time the object is enabled, it checks its particle system every half second and, once
 * nothing is alive, deactivates or destroys the object and stops checking.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
  public bool OnlyDeactivate;

  void OnEnable()
  {
    StartCoroutine("CheckIfAlive");
  }

  IEnumerator CheckIfAlive()
  {
    while (true)
    {
      yield return new WaitForSeconds(0.5f);
      // IsAlive(true) also counts child particle systems.
      if (!particleSystem.IsAlive(true))
      {
        if (OnlyDeactivate)
        {
          gameObject.SetActive(false);
        }
        else
        {
          GameObject.Destroy(gameObject);
        }
        break;
      }
    }
  }
}
