/*
 * A base class for scene objects: it holds a serialized ownerIndex, declares empty virtual hooks
 * for Unity messages and routes collisions and trigger entries to OnImpact. It runs SafeOnDestroy
 * only when destruction is not part of quitting or level loading.
 */
using UnityEngine;

namespace VelmeLia
{
  public class SceneBehaviour : CachedBehaviour
  {
    [System.Serializable]
    private class Options
    {
      public int ownerIndex;
    }
    [SerializeField]
    private Options _SceneBehaviour = new Options();
    protected bool isQuitting;
    public int ownerIndex { get { return _SceneBehaviour.ownerIndex; } set { _SceneBehaviour.ownerIndex = value; } }
    public virtual void TakeDamage(SceneBehaviour other, float damage) { }
    protected virtual void Awake() { }
    protected void Destroy() { GameObject.Destroy(gameObject); }
    protected virtual void FixedUpdate() { }
    protected virtual void LateUpdate() { }
    protected virtual void ManagersInitialized() { }
    /// <summary>
    /// Unity sends this before objects are destroyed at quit, so OnDestroy sees the flag.
    /// </summary>
    private void OnApplicationQuit() { isQuitting = true; }
    protected virtual void OnCollisionEnter(Collision c) { OnImpact(c.gameObject); }
    protected virtual void OnDestroy()
    {
      if (isQuitting || Application.isLoadingLevel)
        return;
      SafeOnDestroy();
    }
    protected virtual void OnImpact(GameObject go) { }
    /// <summary>
    /// Overrides must call base to keep OnImpact firing, as Boost does.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider c) { OnImpact(c.gameObject); }
    protected virtual void SafeOnDestroy() { }
    protected virtual void Start() { }
    protected virtual void Update() { }
  }
}
