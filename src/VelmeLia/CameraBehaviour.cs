/*
 * A follow camera: two anchor transforms trail the player at fixed offsets, and the camera moves
 * toward a point between them chosen by the player's speed. Start stores the anchors' local
 * positions as the offsets and finds the player. Each LateUpdate eases both anchors toward the
 * player plus offset, then SetTransformSmooth blends position and yaw.
 */
using UnityEngine;

namespace VelmeLia
{
  /// <summary>
  /// With ExecuteInEditMode, LateUpdate also runs in the editor. It needs a ValmebexPlayer in the
  /// scene to find.
  /// </summary>
  [ExecuteInEditMode]
  public class CameraBehaviour : SceneBehaviour
  {
    [System.Serializable]
    private class Options
    {
      public Transform closeTransform;
      public Transform farTransform;
      [Range(0, 1)]
      public float startStep = 1;
      public float interpolationSpeed = 10;
      public float farVelocity = 30;
      public float smoothing = 10;
    }
    [SerializeField]
    private Options _Camera = new Options();
    private float startStep { get { return _Camera.startStep; } }
    private float interpolationSpeed { get { return _Camera.interpolationSpeed; } }
    private float farVelocity { get { return _Camera.farVelocity; } }
    private float smoothing { get { return _Camera.smoothing; } }
    private Transform closeTransform { get { return _Camera.closeTransform; } }
    private Transform farTransform { get { return _Camera.farTransform; } }
    private ValmebexPlayer player;
    private float smoothSkip;
    private bool resetPosition;

    Vector3 closeTransformOffset;
    Vector3 farTransformOffset;

    protected override void Start()
    {
      base.Start();

      // These local positions are later added to the player's world position, so they act as
      // world-space offsets; both anchors must be assigned before Start.
      closeTransformOffset = closeTransform.localPosition;
      farTransformOffset = farTransform.localPosition;
      player = GameObject.FindObjectOfType<ValmebexPlayer>();
    }

    public void SetupCamera()
    {
      if (player == null)
        player = GameObject.FindObjectOfType<ValmebexPlayer>();
      
      Vector3 targetPos = player.transform.position + closeTransformOffset;
      // Moves the parent rig onto the close target and zeroes the local position so the camera
      // sits exactly there; resetPosition then makes the next LateUpdate snap the close anchor as
      // well.
      transform.parent.transform.position = targetPos;
      transform.localPosition = Vector3.zero;
      
      resetPosition = true;
    }
    
    protected override void LateUpdate()
    {
      base.LateUpdate();
      
      if (resetPosition)
      {
        closeTransform.position = player.transform.position + closeTransformOffset;
        resetPosition = false;
      }
      
      //move close
      Vector3 c_targetPos = player.transform.position + closeTransformOffset;
      // The lerp factor is smoothing times frame time: with smoothing 10 at 0.02 s the anchor
      // covers 20% of the remaining gap each frame, and a factor of 1 or more snaps it to the
      // target.
      Vector3 c_pos = Vector3.Lerp(closeTransform.position, c_targetPos, smoothing * Time.deltaTime);
      closeTransform.position = c_pos;

      //move far
      Vector3 f_targetPos = player.transform.position + farTransformOffset;
      Vector3 f_pos = Vector3.Lerp(farTransform.position, f_targetPos, smoothing * Time.deltaTime);
      farTransform.position = f_pos;
      
      //set transform
      float step = Mathf.Clamp01(player.rigidbody.velocity.magnitude / farVelocity);
      SetTransformSmooth(step, Time.deltaTime);
    }

    void SetTransformSmooth(float step, float deltaTime)
    {
      //set position
      Vector3 myPos = Vector3.Lerp(closeTransform.position, farTransform.position, step);
      transform.position = Vector3.Lerp(transform.position, myPos, interpolationSpeed * deltaTime);
      
      //set euler angles
      Vector3 myEuler = transform.eulerAngles;
      // Only yaw is blended between the anchors; pitch and roll keep the camera's current values.
      myEuler.y = Mathf.Lerp(closeTransform.eulerAngles.y, farTransform.eulerAngles.y, step);
      transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, myEuler, interpolationSpeed * deltaTime);
    }
  }
}
