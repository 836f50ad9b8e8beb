/*
 * Drives the single player car through wheel colliders and rigidbody forces, tuned by the
 * engineSettings entry that engineType selects. Update reads keyboard and touch input, fires
 * boosts, tracks takeoff and landing to set a brake timeout, and drives the engine sound;
 * FixedUpdate applies eased gravity and lift, wheel motor or brake torque, and rotation torque.
 * Start disables the component, so nothing runs until StartRace enables it, launches the car from
 * the LaunchPoint and moves the selected car model under the beacon. StopRace and PauseRace freeze
 * the rigidbody and disable updates, ResumeRace restores the velocity PauseRace saved, and
 * ResetCarModel undoes the model move.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace VelmeLia
{
	public class ValmebexPlayer : SceneBehaviour
	{
		/// <summary>
		/// Inspector-tuned values: the fields outside engineSettings apply whatever the engine
		/// level, while engineSettings holds one entry per engine level, indexed by engineType.
		/// </summary>
		[System.Serializable]
		private class Options
		{
			public float gravity = 30.0f;
			public float airBrakeGravity = 80.0f;

			public float rotationAcceleration = 25.0f;
			public float maxRotationSpeed = 50.0f;

			/// <summary>
			/// Length of the reduced-braking window set on landing and held during a boost
			/// cooldown; MotorTorque multiplies brake torque by brakeTorqueFactor while it runs.
			/// </summary>
			public float brakeTimeoutTime = 1.0f;
			public float brakeTorqueFactor = 0.50f;

			/// <summary>
			/// Cooldown seconds after each boost; IsBoostActive reports true for this span.
			/// </summary>
			public float boostTimeout = 1.0f;



			public Transform centerOfMass;


			/// <summary>
			/// Index into engineSettings; the range 0..3 matches the four default entries, and
			/// every per-engine property reads through it.
			/// </summary>
			[SerializeField, Range(0, 3)]
			public int engineType;

			/// <summary>
			/// The Level 1 entry sets no startBoostCount, so it starts a race with 0 boosts; the
			/// others start with 1.
			/// </summary>
			[SerializeField]
			public EngineSetting[] engineSettings = new EngineSetting[]
			{
			  new EngineSetting()
			  {
				  // Level 1
				  motorTorqueAcceleration = 5.0f,   maxMotorTorque = 30.0f,   brakeTorqueAcceleration = 1.0f,   maxBrakeTorque = 80.0f,   boostVelocityMultiplier = 1.2f,  boostVelocityIncrease = 10.0f,  maxEngineSpeed = 40,   liftForce = 5.0f,  gravityChangeSpeed = 10.0f,  maxBoostCount = 3,
			  },
			  new EngineSetting()
			  {
				  // Level 2
				  motorTorqueAcceleration = 5.0f,  maxMotorTorque = 30.0f,   brakeTorqueAcceleration = 1.0f,   maxBrakeTorque = 80.0f,   boostVelocityMultiplier = 1.15f,  boostVelocityIncrease = 15.0f,  startBoostCount = 1,
				  maxEngineSpeed = 50,  liftForce = 5.0f,  gravityChangeSpeed = 10.0f,  maxBoostCount = 3,
			  },
			  new EngineSetting()
			  {
				  // Level 3
				  motorTorqueAcceleration = 5.0f,  maxMotorTorque = 30.0f,   brakeTorqueAcceleration = 1.0f,   maxBrakeTorque = 80.0f,   boostVelocityMultiplier = 1.1f,  boostVelocityIncrease = 15.0f,    startBoostCount = 1,
				   maxEngineSpeed = 60,  liftForce = 5.0f,  gravityChangeSpeed = 10.0f,  maxBoostCount = 4,
			  },
			  new EngineSetting()
			  {
				  // Level 4
				  motorTorqueAcceleration = 5.0f,  maxMotorTorque = 30.0f,   brakeTorqueAcceleration = 1.0f,   maxBrakeTorque = 80.0f,   boostVelocityMultiplier = 1.05f, boostVelocityIncrease = 20.0f,   startBoostCount = 1,
				   maxEngineSpeed = 70,  liftForce = 5.0f,  gravityChangeSpeed = 10.0f,  maxBoostCount = 5,
			  }
			};


		}

		/// <summary>
		/// Per-engine-level values: maxEngineSpeed is compared with rigidbody speed in MotorTorque,
		/// the boost pair is applied in Boost, and liftForce in ApplyGravity.
		/// </summary>
		[System.Serializable]
		private class EngineSetting
		{
			public float maxEngineSpeed;
			public float motorTorqueAcceleration;

			public float maxMotorTorque;

			public float brakeTorqueAcceleration;
			public float maxBrakeTorque;

			public float boostVelocityMultiplier;
			public float boostVelocityIncrease;

			public float liftForce;
			public float gravityChangeSpeed;

			public int startBoostCount;
			public int maxBoostCount;
		}

		/// <summary>
		/// Serialised tuning values read by most properties below.
		/// </summary>
		[SerializeField]
		private Options _ValmebexPlayer = new Options();
		/// <summary>
		/// Singleton set in Awake; Finish and Flower compare colliders against its gameObject to
		/// detect the player.
		/// </summary>
		public static ValmebexPlayer Instance = null;
		/// <summary>
		/// True while accelerate input is held; when false, MotorTorque brakes the wheels.
		/// </summary>
		private bool driving = false;
        private bool boosting = false;

		// Driving



		private	float motorTorqueAcceleration
		{
			// This and the other engineSettings getters read the entry for the current engineType
			// on each access, so changing EngineLevel takes effect on the next read.
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].motorTorqueAcceleration; }
		}

		private float maxMotorTorque
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].maxMotorTorque; }
		}

		private float brakeTorqueAcceleration
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].brakeTorqueAcceleration; }
		}

		private float maxBrakeTorque
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].maxBrakeTorque; }
		}



		// Gravity


		private float targetGravity
		{
			// Normal gravity while driving or grounded; the stronger airBrakeGravity only when
			// coasting in the air (30 versus 80 by default), so releasing throttle mid-air pulls
			// the car down faster.
			get { return (this.driving || this.grounded) ? this._ValmebexPlayer.gravity : this._ValmebexPlayer.airBrakeGravity; }
		}

		private float gravityChangeSpeed
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].gravityChangeSpeed; }
		}

		/// <summary>
		/// Eased toward targetGravity in ApplyGravity so gravity changes smoothly.
		/// </summary>
		private float currentGravity = 0.0f;

		// Carriage

		private float rotationAcceleration
		{
			// Rotation values are shared by all engine levels, unlike the engineSettings ones.
			get { return this._ValmebexPlayer.rotationAcceleration; }
		}

		private float maxRotationSpeed
		{
			get { return this._ValmebexPlayer.maxRotationSpeed; }
		}



		// Boost

		private int startBoostCount
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].startBoostCount; }
		}

		private int _currentBoostCount = 0;
		public int currentBoostCount
		{
			get { return this._currentBoostCount; }
			private set {this._currentBoostCount = value; }
		}

		public int maxBoostCount
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].maxBoostCount; }
		}

		// Steering
		private float rotateDirection
		{
			// Arrow keys take precedence over tilt; tilt uses acceleration.x with its sign flipped
			// by acceleration.y, and the result is halved. Arrows give ±0.5; tilt x=0.6 with y
			// negative gives 0.6*1*0.5=0.3.
			get
			{
				float returnValue = 0;
				if (Input.GetKey(KeyCode.LeftArrow)) { // PC LEFT
					returnValue = -1;
				} else if (Input.GetKey(KeyCode.RightArrow)) { // PC RIGHT
					returnValue = 1;
				} else {
					// MOBILE
					if(GameData.TiltEnabled)
					{
						// Near-zero tilt leaves steering at 0.
						if(!Mathf.Approximately(Input.acceleration.x,0))
						{
							returnValue = Input.acceleration.x * -Mathf.Sign(Input.acceleration.y);
						}
					}
				}
				returnValue *= 0.5f;
				return returnValue;
			}
		}

		private Transform centerOfMass
		{
			get
			{
				return this._ValmebexPlayer.centerOfMass;
			}
		}


		private float maxEngineSpeed
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].maxEngineSpeed; }
		}


		// Boost Hack

		private float boostVelocityMultiplier
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].boostVelocityMultiplier; }
		}

		private float boostVelocityIncrease
		{
			get { return this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].boostVelocityIncrease; }
		}

		private float liftForce
		{
			// Upward force only while throttling in the air; on the ground, or when coasting,
			// ApplyGravity's lift is zero.
			get { return (this.driving && !this.grounded) ? this._ValmebexPlayer.engineSettings[this._ValmebexPlayer.engineType].liftForce : 0.0f; }
		}




		private float brakeTimeoutTime
		{
			get { return this._ValmebexPlayer.brakeTimeoutTime; }
		}

		private float brakeTorqueFactor
		{
			get { return this._ValmebexPlayer.brakeTorqueFactor; }
		}

		private float defaultBoostTimeout
		{
			get { return this._ValmebexPlayer.boostTimeout; }
		}

	

		private WheelCollider[] _wheelColliders;
		public WheelCollider[] wheelColliders
		{
			get
			{
				// Collected once on first access and cached, so wheel colliders added later are
				// not seen.
				if (this._wheelColliders == null)
				{
					this._wheelColliders = this.GetComponentsInChildren<WheelCollider>();
				}
				return this._wheelColliders;
			}
		}

		/// <summary>
		/// True if any wheel touches the ground, stopping at the first grounded wheel; false when
		/// there are no wheels.
		/// </summary>
		private bool grounded
		{
			get
			{
				bool returnValue = false;
				for (int i = 0; i < this.wheelColliders.Length; i++)
				{
					returnValue = this.wheelColliders[i].isGrounded;
					if (returnValue)
					{
						break;
					}
				}
				return returnValue;
			}
		}

		private Vector3 launchDirection;
		private float launchSpeed;
		/// <summary>
		/// Set from outside through LaunchPowerScale; at its default of 0 the intro launch force in
		/// SetLaunchPoint is zero.
		/// </summary>
		private float launchPowerScale = 0;

		/// <summary>
		/// Seconds since the wheels last left the ground; reset on takeoff in Update.
		/// </summary>
		private float airTime = 0.0f;

		/// <summary>
		/// Counts down to 0 in Update; while positive, MotorTorque uses reduced brake torque.
		/// </summary>
		private float brakeTimeout = 0.0f;

		/// <summary>
		/// Grounded state from the previous Update, used to detect the takeoff and landing edges.
		/// </summary>
		private bool wasGrounded = false;

		/// <summary>
		/// Boost cooldown; Boost decrements it every frame, so it goes negative when idle, which
		/// counts the same as zero.
		/// </summary>
		private float boostWaitTimeout = 0.0f;


		public float LaunchPowerScale
		{
			get { return this.launchPowerScale; }
			set { this.launchPowerScale = value; }
		}

		/// <summary>
		/// Setting this does not refresh the boost icons; SetEngineSettings does.
		/// </summary>
		public int EngineLevel
		{
			set { this._ValmebexPlayer.engineType = value; }
			get { return this._ValmebexPlayer.engineType; }
		}

		public GameObject[] boostIcons;
		public GameObject playerCarBeacon;

		/// <summary>
		/// Keeps the first instance: a later copy destroys its own GameObject at once and returns
		/// before base.Awake, so it never registers as Instance.
		/// </summary>
		protected override void Awake()
		{
			if(Instance != null)
			{
				Debug.LogWarning("Another instance of ValmebexPlayer is being created. Destroying it now!");
				GameObject.DestroyImmediate(this.gameObject);
				return;
			}
			ValmebexPlayer.Instance = this;
			base.Awake();
			// Caps the frame rate for the whole application, not just this object.
			Application.targetFrameRate = 60;
		}
		private float currentRotationSpeed = 0.0f;
		private bool gameStarted = false;
		private Transform modelOriginParent;
		private Vector3 modelOriginPos;
		private int modelOriginLayer;
		protected override void Start()
		{
			base.Start();

			GameObject tempObject = GameObject.FindGameObjectWithTag("AccelerateButton");
			if(tempObject != null)
			{
				// Optional; without the button, Update skips the fade and StartRace skips the
				// reset.
				this.accelerateButton = tempObject.GetComponent<UISprite>();
			}

			string exhaustPrefix = "Exhaust_lvl_";
			Transform[] allChildren = this.GetComponentsInChildren<Transform>(true);
			foreach(Transform child in allChildren)
			{
				if(child.name.StartsWith(exhaustPrefix))
				{
					// A child named Exhaust_lvl_2 maps to index 1; the suffix must parse as an
					// integer, and the list is padded with nulls so the numbers can arrive in any
					// order.
					int effectIndex = int.Parse(child.name.Replace(exhaustPrefix, string.Empty)) - 1;
					while(thrusterEffects.Count <= effectIndex)
					{
						thrusterEffects.Add(null);
					}
					thrusterEffects[effectIndex] = child.gameObject;
				}
			}

			cameraBehaviour = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraBehaviour> ();
			// Seeds the boost count here; StartRace seeds it again for each race.
			this.currentBoostCount = this.startBoostCount;
			// Starts at the target so gravity does not ease up from 0 on the first step.
			this.currentGravity = this.targetGravity;

			// While disabled, Update and FixedUpdate do not run, so the car reads no input and
			// gets no custom forces until StartRace.
			this.enabled = false;

			// If in editor test mode
			if(Application.isEditor)
			{
				// Needs a parent transform; in the editor, a parent name ending in Test starts the
				// race right away.
				if(this.transform.parent.name.EndsWith("Test"))
				{
					this.StartRace();
				}
			}

		}
		private CameraBehaviour cameraBehaviour;
		private UISprite accelerateButton;
		/// <summary>
		/// Index i holds the exhaust named with level i+1; EnableThrusterEffect shows one entry,
		/// and entry 0 whenever not driving.
		/// </summary>
		private List<GameObject> thrusterEffects = new List<GameObject>();

		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			// Rigidbody centerOfMass is in the car's local space, so copying the marker's
			// localPosition matches only when the marker is a direct child.
			this.rigidbody.centerOfMass = this.centerOfMass.localPosition;
			this.ApplyGravity();
			this.MotorTorque();
			this.Rotate();
		}

		protected override void Update()
		{
			base.Update();
			this.UpdateInput();
			this.Boost();
			// Takeoff edge: restart the air timer and drop any brake timeout.
			if(this.wasGrounded && !this.grounded)
			{
				this.airTime = 0.0f;
				this.brakeTimeout = 0.0f;
			}
			else if(this.grounded && !this.wasGrounded && this.airTime > 0.2f)
			{
				// Landing after more than 0.2 s in the air starts a brake timeout, softening
				// braking on touchdown.
				this.brakeTimeout = this.brakeTimeoutTime;
			}
			if(!this.grounded)
			{
				this.airTime += Time.deltaTime;
			}
			if(this.driving)
			{
				if(this.accelerateButton != null)
				{
					// Fades the accelerate button at 0.1 alpha per second down to 0.25; from full
					// alpha that takes (1-0.25)/0.1 = 7.5 s of driving.
					if(this.accelerateButton.color.a > 0.25f)
					{
						Color tempColor = this.accelerateButton.color;
						tempColor.a -= Time.deltaTime * 0.1f;
						this.accelerateButton.color = tempColor;
					}
				}
				this.brakeTimeout = 0.0f;
				// Volume ramps up or down at 1/0.15 per second, so a full swing between 0 and 1
				// takes 0.15 s, and is then clamped.
				engineVolume += Time.deltaTime / 0.15f;
				EnableThrusterEffect(this._ValmebexPlayer.engineType);
			}
			else
			{
				engineVolume -= Time.deltaTime / 0.15f;
				EnableThrusterEffect(0);
			}

			this.engineVolume = Mathf.Clamp01(engineVolume);

			// Starts the looping engine sound whenever none is held; StopRace, PauseRace,
			// OnDisable and OnDestroy clear it so it restarts here.
			if(engineSound == null)
			{
				PlaySoundResult result = MasterAudio.PlaySound("car4_loop_wav",0.5f, null, 0, null ,false, false);
				if(result != null)
				{
					engineSound = result.ActingVariation;
				}
			}
			if(engineSound != null)
			{
				engineSound.AdjustVolume(this.engineVolume);
				// Pitch runs from OriginalPitch-0.5 at volume 0 to OriginalPitch at volume 1.
				engineSound.audio.pitch = engineSound.OriginalPitch - 0.5f + (engineVolume*0.5f);
			}
			// While a boost cooldown runs, the brake timeout is held full, so braking stays
			// reduced for brakeTimeoutTime after the cooldown ends.
			if(this.boostWaitTimeout > 0.0f)
			{
				this.brakeTimeout = this.brakeTimeoutTime;
			}
			if(this.brakeTimeout > 0.0f)
			{
				this.brakeTimeout -= Time.deltaTime;
				if(this.brakeTimeout < 0.0f)
				{
					this.brakeTimeout = 0.0f;
				}
			}

			// Recorded last so the next frame's edge checks compare against this frame.
			this.wasGrounded = this.grounded;
		}

		private float engineVolume = 0.0f;
		private SoundGroupVariation engineSound = null;

		/// <summary>
		/// Cuts only x velocity to 10%, e.g. 30 becomes 3; y and z are kept.
		/// </summary>
		public void OnCrashWithBreakable()
		{
			Vector3 tempVel = this.rigidbody.velocity;
			tempVel.x *= 0.1f;
			this.rigidbody.velocity = tempVel;
		}

		/// <summary>
		/// Resets per-race state and re-enables physics and updates; Start must have run first,
		/// since it assigns cameraBehaviour and thrusterEffects, which are used here.
		/// </summary>
		public void StartRace()
		{
			this.rigidbody.isKinematic = false;
			this.enabled = true;
			// Clears the block set by StopDriving so input is read again.
			this.blockDriving = false;
			this.currentBoostCount = this.startBoostCount;
			this.wasGrounded = false;
			this.airTime = 0.0f;
			this.brakeTimeout = 0.0f;
			this.boostWaitTimeout = 0.0f;
			this.currentRotationSpeed = 0.0f;
			if(this.accelerateButton != null)
			{
				// Restores the full alpha that Update fades while driving.
				this.accelerateButton.color = new Color(1f, 1f, 1f, 1f);
			}
			// Intro Launch
			this.StartCoroutine(this.SetLaunchPoint());
			
			Set3DModelData();
			
			
			cameraBehaviour.SetupCamera();
			EnableThrusterEffect(this._ValmebexPlayer.engineType);
		}

		/// <summary>
		/// Reparents the selected car model under playerCarBeacon, saving its parent, local
		/// position and layer for ResetCarModel, and moves it and all its children to the beacon's
		/// layer.
		/// </summary>
		private void Set3DModelData()
		{
			// Marks the saved data valid; ResetCarModel does nothing until this is set.
			this.gameStarted = true;
			GameObject Original3DModel = RotateCarManager.Instance.cars[GameData.SelectedCar].gameObject;
			modelOriginParent = Original3DModel.transform.parent;
			modelOriginPos = Original3DModel.transform.localPosition;
			modelOriginLayer = Original3DModel.layer;
			Original3DModel.transform.parent = playerCarBeacon.transform;
			Original3DModel.transform.localPosition = new Vector3(0f, 0f, 0f);
			Original3DModel.layer = playerCarBeacon.layer;
			Transform[] allChildren = Original3DModel.GetComponentsInChildren<Transform>();
			foreach(Transform child in allChildren)
			{
				child.gameObject.layer = playerCarBeacon.layer;
			}
			
			RotateCarManager.Instance.cars[GameData.SelectedCar].SetAngle(180.0f);
			
		}

		/// <summary>
		/// Activates only the entry at index effect and deactivates the rest; an index past the
		/// list leaves all of them off.
		/// </summary>
		void EnableThrusterEffect(int effect)
		{
			for(int i = 0; i < thrusterEffects.Count; ++i)
			{
				thrusterEffects[i].SetActive(i == effect);
			}
		}

		/// <summary>
		/// Set by StopDriving; while true, UpdateInput returns early, so driving stays false.
		/// </summary>
		private bool blockDriving = false;
		public void StopDriving()
		{
			this.driving = false;
			this.blockDriving = true;
		}

		/// <summary>
		/// Stops the engine loop, zeroes wheel torques, makes the rigidbody kinematic and disables
		/// updates; unlike PauseRace, it saves no velocity.
		/// </summary>
		public void StopRace()
		{
			MasterAudio.StopAllOfSound("car4_loop_wav");
			this.engineSound = null;
			foreach(WheelCollider wheelCollider in this.wheelColliders)
			{
				wheelCollider.motorTorque = 0;
				wheelCollider.brakeTorque = 0;
			}
			this.rigidbody.isKinematic = true;
			this.enabled = false;
		}

		/// <summary>
		/// Undoes Set3DModelData, restoring parent, position and layers; the gameStarted check
		/// makes repeat calls return early.
		/// </summary>
		public void ResetCarModel()
		{
			if(!this.gameStarted)
				return;

			this.gameStarted = false;
			GameObject Original3DModel = RotateCarManager.Instance.cars[GameData.SelectedCar].gameObject;
			Original3DModel.transform.parent = modelOriginParent;
			Original3DModel.transform.localPosition = modelOriginPos;
			Original3DModel.layer = modelOriginLayer;
			Transform[] allChildren = Original3DModel.GetComponentsInChildren<Transform>();
			foreach(Transform child in allChildren)
			{
				child.gameObject.layer = modelOriginLayer;
			}
			RotateCarManager.Instance.cars[GameData.SelectedCar].SetAngle(-120.0f);
		}
		/// <summary>
		/// Saves velocity before going kinematic so ResumeRace can restore it.
		/// </summary>
		public void PauseRace()
		{
			MasterAudio.StopAllOfSound("car4_loop_wav");
			this.engineSound = null;
			this.storeVelocity = this.rigidbody.velocity;
			this.rigidbody.isKinematic = true;
			this.enabled = false;
		}

		/// <summary>
		/// Meant to follow PauseRace, which fills storeVelocity.
		/// </summary>
		public void ResumeRace()
		{
			this.rigidbody.isKinematic = false;
			this.enabled = true;
			this.rigidbody.velocity = this.storeVelocity;
		}

		private Vector3 storeVelocity;


		/// <summary>
		/// Keyboard sets the base state (X drives, Z boosts on the press frame), then touches add
		/// to it: a new touch in the left quarter boosts and any touch in the right quarter drives.
		/// On a 1000-px-wide screen, a tap at x=200 boosts and a hold at x=800 drives.
		/// </summary>
		private void UpdateInput()
		{
			if (this.blockDriving == true)
				return;

			this.driving = Input.GetKey(KeyCode.X);
               
				this.boosting = Input.GetKeyDown(KeyCode.Z);
                foreach(Touch touch in Input.touches)
                {
                    if(touch.phase == TouchPhase.Began)
                    {
                    	if(touch.position.x < Screen.width * 0.25f)
                    	{
                        	this.boosting = true;
                        	continue;
                    	}
                    }
                    if(touch.position.x > Screen.width * 0.75f)
                    {
                        this.driving = true;
                    }
                }

		}

		/// <summary>
		/// Places the car at the LaunchPoint with z forced to 0 and yaw 90°, applies the launch
		/// point's skybox and ambient light, then after 0.1 s pushes it along the normalised launch
		/// direction with launchSpeed scaled by launchPowerScale.
		/// </summary>
		public IEnumerator SetLaunchPoint()
		{
			LaunchPoint launchPoint = GameObject.FindGameObjectWithTag("LaunchPoint").GetComponent<LaunchPoint>();
			RenderSettings.skybox = launchPoint.skyBoxMaterial;
			RenderSettings.ambientLight = launchPoint.ambientColor;
			this.rigidbody.velocity = Vector3.zero;
			this.rigidbody.angularVelocity = Vector3.zero;
			Vector3 startPosition = launchPoint.transform.position;
			startPosition.z = 0.0f;
			this.transform.position = startPosition;
			this.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
			yield return new WaitForSeconds(0.1f);
			// Clearing motion again drops anything gained during the wait, so the push starts from
			// rest.
			this.rigidbody.velocity = Vector3.zero;
			this.rigidbody.angularVelocity = Vector3.zero;
			this.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
			this.launchDirection = launchPoint.launchDirection;
			this.launchDirection.Normalize();
			this.launchSpeed = launchPoint.launchSpeed * this.launchPowerScale;
			this.rigidbody.AddForce(this.launchDirection * this.launchSpeed);
		}
		/// <summary>
		/// Each wheel eases toward a target: driving targets maxMotorTorque (0 above
		/// maxEngineSpeed) with brakes off; coasting targets maxBrakeTorque with the motor off. The
		/// Lerp factor is acceleration*deltaTime, e.g. 5*0.02=0.1 closes 10% of the gap per step.
		/// </summary>
		private void MotorTorque() {
		foreach(WheelCollider wheelCollider in this.wheelColliders)
		{
					float newTorque = 0;
					if(this.driving)
					{
						newTorque = this.maxMotorTorque;
						if (this.rigidbody.velocity.magnitude > this.maxEngineSpeed)
						{
							newTorque = 0;
						}
						
						wheelCollider.brakeTorque = 0.0f;
						wheelCollider.motorTorque = Mathf.Lerp(wheelCollider.motorTorque, newTorque, this.motorTorqueAcceleration * Time.deltaTime);
					}
					else
					{
						
						newTorque = this.maxBrakeTorque;
						// During a brake timeout the target drops to
						// maxBrakeTorque*brakeTorqueFactor (80*0.5=40 by default), and any higher
						// current torque is cut to it at once rather than eased.
						if(this.brakeTimeout > 0.0f)
						{
							newTorque *= this.brakeTorqueFactor;
							if(wheelCollider.brakeTorque > newTorque)
							{
								wheelCollider.brakeTorque = newTorque;
							}
						}
						wheelCollider.motorTorque = 0.0f;
						wheelCollider.brakeTorque = Mathf.Lerp(wheelCollider.brakeTorque, newTorque, this.brakeTorqueAcceleration * Time.deltaTime);
					}
				}
			}
			/// <summary>
			/// Adds a downward force eased toward targetGravity, plus lift; easing from 30 to 80 at
			/// speed 10 with a 0.02 s step closes 20% of the gap, reaching 40 on the first step.
			/// </summary>
			private void ApplyGravity()
			{
				currentGravity = Mathf.Lerp(currentGravity, this.targetGravity, gravityChangeSpeed * Time.deltaTime);
				this.rigidbody.AddForce(Vector3.down *  currentGravity);
				this.rigidbody.AddForce(Vector3.up * this.liftForce);
			}

			public bool GetDriving
			{
				get { return this.driving; }
			}

		/// <summary>
		/// Each icon name needs a number after its first five characters; icon n shows when n-1
		/// &lt; maxBoostCount, so a maxBoostCount of 3 shows icons 1 to 3 and hides 4 and 5.
		/// </summary>
		public void UpdateBoostIcons()
		{
			foreach (GameObject gameobject in boostIcons)
			{
				int boostIconNo = Convert.ToInt16(gameobject.name.Remove(0, 5)) - 1; // Retrieve number from end of Gameobject name
				
				if (boostIconNo < maxBoostCount)
				{
					gameobject.SetActive(true);
				}
				else
				{
					gameobject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// A boost needs the press, a stored boost and an expired cooldown; it adds
		/// boostVelocityIncrease along the car's forward axis and then scales the whole velocity.
		/// At level 1, a forward speed of 20 becomes (20+10)*1.2 = 36.
		/// </summary>
		private void Boost()
		{
			boostWaitTimeout -= Time.deltaTime;
			
            if(this.boosting && this.currentBoostCount > 0 && boostWaitTimeout <= 0.0f)
            {

				Vector3 vel = this.rigidbody.velocity;
				Vector3 forward = this.transform.TransformDirection(Vector3.forward);
				vel += forward * this.boostVelocityIncrease;
				vel *= this.boostVelocityMultiplier;
				this.rigidbody.velocity = vel;

                this.boosting = false;
                PlayMakerFSM.BroadcastEvent("Boosting");
                MasterAudio.PlaySound("cartoon-sounds-zip-02");

				currentBoostCount--;
				// Starts the cooldown that also holds braking reduced in Update and makes
				// IsBoostActive true.
				boostWaitTimeout = this.defaultBoostTimeout;
			}
            else if(this.boosting)
            {
                // Out of boosts,
                MasterAudio.PlaySound("ui_soundchange_blipblipblup");
            }

		}

		/// <summary>
		/// Adds one boost up to maxBoostCount and clears the cooldown so it can be used at once; at
		/// the cap it does nothing.
		/// </summary>
		public void AddBoost()
		{
			if (currentBoostCount < this.maxBoostCount)
			{
				this.currentBoostCount++;
				this.boostWaitTimeout = 0.0f;
			}
		}

		/// <summary>
		/// True for boostTimeout seconds after a boost, or until AddBoost clears the cooldown.
		/// </summary>
		public bool IsBoostActive()
		{
			if (boostWaitTimeout > 0)
				return true;
			
			return false;
		}
		
		/// <summary>
		/// Eases rotation speed toward maxRotationSpeed*rotateDirection and applies it as torque
		/// about the car's right axis, then adds a pitch correction when airborne with nothing
		/// within 2 units below.
		/// </summary>
		private void Rotate () {
			float deltaRate = this.rotationAcceleration * Time.deltaTime;
			this.currentRotationSpeed = Mathf.Lerp (this.currentRotationSpeed, this.maxRotationSpeed * this.rotateDirection, deltaRate);
			this.rigidbody.AddTorque (transform.right * this.currentRotationSpeed);
			
			// -1 stands for no correction; only a positive value applies torque below.
			float AngularVelocity = -1;
			Ray r = new Ray(transform.position, Vector3.down);
			if (!grounded && !Physics.Raycast(r,2)) {
				AngularVelocity = 0;
				// Pitch is wrapped to -180..180, e.g. 350° becomes -10°.
				float rotationDif = transform.rotation.eulerAngles.x;
				
				if (rotationDif > 180) {
					rotationDif-= 360;
				}
	
				// Rising below 20 or falling slower than 5: correction is -pitch, so pitch -10
				// gives +10. Falling between 5 and 20: 1.5 times the fall speed minus pitch, so
				// falling at 10 with pitch 5 gives 15-5=10.
				if (rigidbody.velocity.y < 20 && rigidbody.velocity.y > -5)
					AngularVelocity = 0 - rotationDif;
				else if (rigidbody.velocity.y <= -5 && rigidbody.velocity.y > -20)
					{
					float flatten = -rigidbody.velocity.y * 1.5f;
					AngularVelocity = flatten - rotationDif;
				}
			}
			
			// Negative corrections are dropped, and half of a positive one is applied as torque.
			if (AngularVelocity > 0)
				this.rigidbody.AddTorque (transform.right * AngularVelocity / 2f);
		}

		/// <summary>
		/// Switches the engine level and refreshes the boost icons against the new maxBoostCount.
		/// </summary>
		public void SetEngineSettings(int value)
		{
			this._ValmebexPlayer.engineType = value;
			UpdateBoostIcons();
		}

		/// <summary>
		/// Draws the 2-unit downward ray that Rotate uses as its ground probe.
		/// </summary>
		protected void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(this.transform.position, Vector3.down * 2.0f);
		}

		protected void OnGUI()
		{
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			MasterAudio.StopAllOfSound("car4_loop_wav");
			this.engineSound = null;
		}

		/// <summary>
		/// Also runs when Start or StopRace disables the component, so the engine loop stops and
		/// Update restarts it after re-enabling.
		/// </summary>
		public void OnDisable()
		{
			MasterAudio.StopAllOfSound("car4_loop_wav");
			this.engineSound = null;
		}
	}
}
