/*
 * A base component that caches component lookups: each property fetches its component once, stores
 * it in a private field and returns the stored reference after that. The public ones hide Unity's
 * built-in shortcut properties with the new keyword, and the protected ones add types that have no
 * shortcut. The last three cache the main camera, the parent transform and the root transform. A
 * cache is refilled whenever the stored reference tests false, which means it is null or
 * destroyed.
 */
using UnityEngine;

namespace VelmeLia
{
  public class CachedBehaviour : MonoBehaviour
  {
    /// <summary>
    /// Backing caches for the public properties below; each starts null and is filled on first
    /// access.
    /// </summary>
    private Animation _animation;
    private AudioSource _audio;
    private Camera _camera;
    private Collider _collider;
    private Collider2D _collider2D;
    private ConstantForce _constantForce;
    private GUIText _guiText;
    private GUITexture _guiTexture;
    private HingeJoint _hingeJoint;
    private Light _light;
    private NetworkView _networkView;
    private ParticleEmitter _particleEmitter;
    private ParticleSystem _particleSystem;
    private Renderer _renderer;
    private Rigidbody _rigidbody;
    private Rigidbody2D _rigidbody2D;
    private Transform _transform;
    /// <summary>
    /// This is the pattern for every cached getter. A missing component stays null, so the lookup
    /// repeats on each access until one is added. The this != null check skips the lookup once this
    /// behaviour itself is destroyed and returns whatever is stored.
    /// </summary>
    public new Animation animation { get { if (!_animation && this != null) { _animation = base.animation; } return _animation; } }
    public new AudioSource audio { get { if (!_audio && this != null) { _audio = base.audio; } return _audio; } }
    public new Camera camera { get { if (!_camera && this != null) { _camera = base.camera; } return _camera; } }
    public new Collider collider { get { if (!_collider && this != null) { _collider = base.collider; } return _collider; } }
    public new Collider2D collider2D { get { if (!_collider2D && this != null) { _collider2D = base.collider2D; } return _collider2D; } }
    public new ConstantForce constantForce { get { if (!_constantForce && this != null) { _constantForce = base.constantForce; } return _constantForce; } }
    public new GUIText guiText { get { if (!_guiText && this != null) { _guiText = base.guiText; } return _guiText; } }
    public new GUITexture guiTexture { get { if (!_guiTexture && this != null) { _guiTexture = base.guiTexture; } return _guiTexture; } }
    /// <summary>
    /// Unlike its neighbours, this getter calls GetComponent instead of the base shortcut, and the
    /// result is cached the same way.
    /// </summary>
    public new HingeJoint hingeJoint { get { if (!_hingeJoint && this != null) { _hingeJoint = gameObject.GetComponent<HingeJoint>(); } return _hingeJoint; } }
    public new Light light { get { if (!_light && this != null) { _light = base.light; } return _light; } }
    public new NetworkView networkView { get { if (!_networkView && this != null) { _networkView = base.networkView; } return _networkView; } }
    public new ParticleEmitter particleEmitter { get { if (!_particleEmitter && this != null) { _particleEmitter = base.particleEmitter; } return _particleEmitter; } }
    public new ParticleSystem particleSystem { get { if (!_particleSystem && this != null) { _particleSystem = base.particleSystem; } return _particleSystem; } }
    public new Renderer renderer { get { if (!_renderer && this != null) { _renderer = base.renderer; } return _renderer; } }
    public new Rigidbody rigidbody { get { if (!_rigidbody && this != null) { _rigidbody = base.rigidbody; } return _rigidbody; } }
    public new Rigidbody2D rigidbody2D { get { if (!_rigidbody2D && this != null) { _rigidbody2D = base.rigidbody2D; } return _rigidbody2D; } }
    /// <summary>
    /// These are hidden with new, not overridden, so code that holds this object as a plain
    /// Component or MonoBehaviour still reaches Unity's uncached properties.
    /// </summary>
    public new Transform transform { get { if (!_transform && this != null) { _transform = base.transform; } return _transform; } }
    protected BoxCollider2D boxCollider2D { get { if (!_boxCollider2D && this != null) { _boxCollider2D = gameObject.GetComponent<BoxCollider2D>(); } return _boxCollider2D; } }
    protected CharacterController characterController { get { if (!_characterController && this != null) { _characterController = gameObject.GetComponent<CharacterController>(); } return _characterController; } }
    /// <summary>
    /// This getter tests with == null rather than the implicit bool and has no this != null check;
    /// under Unity's equality a destroyed joint still counts as null and is looked up again.
    /// </summary>
    protected ConfigurableJoint configurableJoint { get { if (_configurableJoint == null) { _configurableJoint = GetComponent<ConfigurableJoint>(); } return _configurableJoint; } }
    protected FixedJoint fixedJoint { get { if (!_fixedJoint && this != null) { _fixedJoint = gameObject.GetComponent<FixedJoint>(); } return _fixedJoint; } }
    protected LineRenderer lineRenderer { get { if (!_lineRenderer && this != null) { _lineRenderer = gameObject.GetComponent<LineRenderer>(); } return _lineRenderer; } }
    protected MeshFilter meshFilter { get { if (!_meshFilter && this != null) { _meshFilter = gameObject.GetComponent<MeshFilter>(); } return _meshFilter; } }
    protected MeshRenderer meshRenderer { get { if (!_meshRenderer && this != null) { _meshRenderer = gameObject.GetComponent<MeshRenderer>(); } return _meshRenderer; } }
    protected NavMeshAgent navMeshAgent { get { if (!_navMeshAgent && this != null) { _navMeshAgent = gameObject.GetComponent<NavMeshAgent>(); } return _navMeshAgent; } }
    protected SphereCollider sphereCollider { get { if (!_sphereCollider && this != null) { _sphereCollider = gameObject.GetComponent<SphereCollider>(); } return _sphereCollider; } }
    protected WheelCollider wheelCollider { get { if (!_wheelCollider && this != null) { _wheelCollider = gameObject.GetComponent<WheelCollider>(); } return _wheelCollider; } }
    private BoxCollider2D _boxCollider2D;
    private CharacterController _characterController;
    private ConfigurableJoint _configurableJoint;
    private FixedJoint _fixedJoint;
    private LineRenderer _lineRenderer;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private NavMeshAgent _navMeshAgent;
    private SphereCollider _sphereCollider;
    private WheelCollider _wheelCollider;
    private Camera _mainCamera;
    /// <summary>
    /// Caches Camera.main. The setter replaces the cache, and setting null or a destroyed camera
    /// makes the next read fall back to Camera.main.
    /// </summary>
    protected Camera mainCamera { get { if (!_mainCamera && this != null) { _mainCamera = Camera.main; } return _mainCamera; } set { _mainCamera = value; } }
    private Transform _parentTransform;
    /// <summary>
    /// Read once from transform.parent. After reparenting, the old parent stays cached until it is
    /// destroyed, and for an object with no parent the lookup repeats and returns null.
    /// </summary>
    protected Transform parentTransform { get { if (!_parentTransform && this != null) { _parentTransform = transform.parent; } return _parentTransform; } }
    private Transform _rootTransform;
    /// <summary>
    /// Follows the same caching rule as parentTransform; for a top-level object the root is the
    /// object's own transform.
    /// </summary>
    protected Transform rootTransform { get { if (!_rootTransform && this != null) { _rootTransform = transform.root; } return _rootTransform; } }
  }
}
