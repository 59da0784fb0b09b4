using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections;
using BradaNo.Tools;

public partial class RRCar : MonoBehaviour
{
    #region Variables
    [Tooltip("This determines the car's behavior. Is this an intelligent car that will rubberband and actively try to hurt its enemies or is it a dumb NPC car?")]
    [SerializeField]
    private GameObject carAIPrefab;         //This is the carAI prefab for THIS RRCar

        

	[Tooltip("Should we use the color picker in this script to assign a color")]
	public bool shouldWeSetAColorToThisCar = true;

	[Tooltip("our traffic manager will enable this if we're an NPC simple car. Otherwise, we'll turn it on ourselves.")]
	public AudioSource engineAudioSource;

    [Tooltip("Make the vehicle turn at half speed")]
    public bool halfTurningSpeed;

	[Tooltip("The healthscript of the car, only applies to simple cars")]
	public CarHealthTracker carHealthScript;

	[Tooltip("Should we apply additional gravity?  Only seems to be used by advance cars")]
	public bool shouldWeApplyAdditionalGravity=false;
	public float additionalGravityForce=10;

	[Tooltip("This is how far we move the wheel mesh so it aligns well with the wheel collider")]
	public float wheelSuspensionOffset = .05f; 

	public List<Color> CarMainColors;

	public GameObject carMeshGameObject;
	public float suspensionSpringFront=18500;
	public float suspensionSpringRear=9000;

	public Material brakeLights;

	[SerializeField]
	[Tooltip("The car's headlights object. These will become active if the current camera is set to 'headlightsOn'.")]
	private GameObject headLights;

	
	
    //Variables that we can modify in the editor on our car prefab.
    public float throttle;
	public float ForwardSpeed;
	public float steer;
	public bool handbrake;
	public Transform centerOfMass;
	public Transform[] frontWheels;
	public Transform[] rearWheels;
	public bool carAtEndOfPath=false;


	[Tooltip("The non-trigger colliders that the cars use to interact physically with the world")]
	public Collider[] carOnWorldColliders;

	[Tooltip("The non-trigger collider that the car uses to interact with RRActors")]
	public Collider carOnBikeCollider;

	[Tooltip("The parent object of all of our car's special C4 attach transforms. If someone tries to attach C4 to this car, the C4 will take on the values of the closest transform point.")]
	public Transform C4attachPointsParent;

	[Tooltip("If the vehicle has more than four wheels we need to make sure to add them to this array so that they can spin as well. This is for cosmetic purposes only.")]
	public Transform[] additionalWheels;




	public WheelCollider[] frontWheelColliders;
	public WheelCollider[] allWheelColliders;


	public float[] skidmarkTime;
	public bool suspendUpdates=false;


    [Tooltip("How much a car can turn, based on the forwardspeed of his vehicle.")]//We need this variable to be public, because our field test level will dynamically generate its animation curve
    public AnimationCurve carSteerCurve;
	public float[] wheelSlip = new float[4];

	public float[] wheelRPM = new float[4];

	public bool isCarFlipped;

	[System.NonSerialized]
	public bool amITouchingTheGround=true;

	public bool applyNormalBrakeThisFixedUpdate=false;
	public bool fullBrake=false;
	public float brakeForceForAdvCars=.2f;


	
	//A bool to check if our car is an advanced car.
	[System.NonSerialized]
	public bool isAnAdvancedCar;

	[System.NonSerialized]
	public AudioSource carHornAudioSource;


	[CarVoiceSelector]
	[SerializeField]
	private int voiceID;
	public int VoiceID {get { return voiceID; }}

    public bool thisIsADebugCar;
	public Material ColorChangingMaterial;

	public float MaxMotorTorque = 6500;
	public float steeringMultiplier = 150;

	public ClosePassCarBoostZone closePassController;

	public MultiplayerCarSync multiplayerCarSyncScript;





	public float emissiveLightMin;
	public float emissiveLightMax = 2.5f;
	public float emissiveLightTimer;

	#endregion

	#region private variables


	private WheelFrictionCurve initialHorizontalWheelFriction;
	private float initialLODValue;
	private LODGroup lodGroup;
	private float currentMotorTorque;

	private float brakeForceDivisor = 50;

	private bool motorTorqueTurnedOffOnDeadCar;



	//A bool that we check to see if we should cut down on our expensive update functions
	private bool updateSteeringEveryOtherFixedUpdateBoolCheck = false;


	//Our nearest player variables for our rubberbanding logic
	private float nearestPlayerSqrDistance;
	private RRBike nearestPlayerBikeScript= null;
	private bool isInFrontOfPlayer;
	private float blackHoleAttractionMultiplier = 20;


	//this is the amount of nearby trigger zones that we're in.
	private int nearbyActorTriggerZones;

	//this is the actual list of transforms
	private List<Transform> nearbyActorsTransforms= new List<Transform>();




	//This is the static event that our car fires. We listen to it in ConditionMeterController
	public static event System.Action<RRCar, List<Transform>>ActorsAreNearby_Event;




	//In some cases we only want to stop the car's engine. One good example is when an npcCar runs into a hazard area.
	//We can disable the car for a second, and then take off again after it lands.

	private bool engineTemporarilyDisabled  = false;
	private float currentEngineDisableTime;



	//This is a reference to the car's rigidbody. We use this a lot, so get this outside of update functions.
	private Rigidbody cachedRigidbody;


	//This is a reference to the car's rigidbody. We use this a lot, so get this outside of update functions.
	public Rigidbody Rigidbody
	{
		get {
			if(cachedRigidbody == null)
				cachedRigidbody = GetComponent<Rigidbody>();
			return cachedRigidbody;			
		}
	}


	//This is a reference to the vehicle's transform. We use this a lot, so get this outside of update functions.
	private Transform cachedTransform;

	public Transform Transform
	{
		get {
			if(cachedTransform == null)
				cachedTransform = transform;
			return cachedTransform;			
		}
	}


	//reference to the car's roadposition script.
	public RoadPosition roadPosition;

	//A reference to the car's meshes.
	private MeshRenderer[] allVehicleMeshes;

	//When our angular drag is reduced, we need to keep track of these variables so that
	//we can put our angular drag back after a bit of time has passed.
	private bool angularDragTemporarilyReduced= false;
	private float momentWhenAngularDragReduced = float.MinValue;
	private const float ReducedAngularDragMultiplier = .25f;
	private const float TimeToReduceAngularDragFor = 5;

	public bool horizontalFrictionPermanentlyReduced;

	private float emissiveTimer;



	//A bool that will track whether or not this car is in view of a player's camera
	public bool IsInViewOfCamera { get; private set; }

	public bool IsCloseToPlayer { get; private set; }


	private bool flipflop = true;




    #region Methods

    #region commonMethods
    #region Awake
    private void Awake ()
	{
		//Pause this script until our track generator tells this script to wake up.
		enabled &= IsCarRRActuated;
	}
    #endregion
    #region Update
    /*
	 * We can update the wheel graphics here, because they can update asynchrounously.
	 * 
	 * If this code is called in FixedUpdate(), the wheel graphics will be a bit choppy.
	 */
    private void Update()
    {
		if (OnlineMultiplayerController.onlineModeOn)
			return;

		if (suspendUpdates)
			return;

		IsInViewOfCamera = false;

		if(RROverseer.IsGameplayModeActive)
        {
			IsCloseToPlayer = false;
			foreach (var player in RRGameMode.Current.Players)
			{
				var playerTransform = player.actor.VehicleTransform;
				if ((playerTransform.position-this.transform.position).sqrMagnitude < 30000)	//173 meters 
				{
					IsCloseToPlayer = true;
				}
			}
		}


		if (RRGameMode.Current == null)
		{
			PDLogger.LogError(this, "Car is running when it should not be: " + gameObject.name);
			suspendUpdates = true;
			return;
		}

		foreach (var player in RRGameMode.Current.Players)
		{
			var theCam = player.rrCamera.Camera;
			Vector3 theScreenPoint = theCam.WorldToViewportPoint(Transform.position);
			if (theScreenPoint.x < 1.1f && theScreenPoint.x > -.1f && theScreenPoint.y < 1.1f && theScreenPoint.y > -.1f && theScreenPoint.z < QualitySettingsManager.CurrentQualityLevel.cameraDrawDistance  && theScreenPoint.z > -20)
			{
				IsInViewOfCamera = true;
				break;
			}
		}

		

		UpdateDisableTimers();

		if (IsInViewOfCamera || IsCloseToPlayer)
		{
			carMainColliderScript.AllowForCarPartsToBeEnabledBecauseCarInView();

			if (nearbyActorTriggerZones > 0)
			{
				EnableCarOnBikeCollider();
			}
			else
			{
				DisableCarOnBikeCollider();
			}
		}
		else
		{
			carMainColliderScript.DisableAllPartCollidersBecauseCarOutOfView();
			DisableCarOnBikeCollider();
		}




		if (IsInViewOfCamera && IsCloseToPlayer && GetCurrentLODGRoup()==0)
		{
			UpdateWheelGraphics();
		}
		UpdateEmissives();
    }
	#endregion
	#region FixedUpdate
	/*
	 * FixedUpdate() logs the velocity of the car, moves the wheels according
	 * to the throttle/steering and updates the wheel graphics. The update part
	 * is only necessary if there is no direct control to the wheels.
	 */
	private void FixedUpdate ()
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			colliderCheckIterator++; 

			if(spinMultiplayerWheels)
			{
				MultiplayerMakeWheelsSpin();
			}


			//first deal with the collider checking

					
			if(OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp==true && (OnlineMultiplayerController.Instance.thisComputerIsServer==false)  && IsCarRRActuated)
			{
				//Check to see if a car is close to anyone, every 20 frames.
				if(colliderCheckIterator >= 20)
				{
					colliderCheckIterator = 0;

					var bikeDistanceFromCar = this.Transform.position - OnlineMultiplayerController.Instance.localActorOnThisComputer.Bike.bikeTransform.position;
					float bikeDistanceFromCarSquared = bikeDistanceFromCar.sqrMagnitude;

					if(bikeDistanceFromCarSquared < 70*70)
					{
						EnableCarOnBikeCollider();
						EnableCarOnWorldColliders();

						if(bikeDistanceFromCarSquared < 40*40)
						{
							spinMultiplayerWheels = true;
						}
						else
						{
							spinMultiplayerWheels = false;
						}
					}
					else
					{
						DisableCarOnBikeCollider();
						DisableCarOnWorldColliders();
					}
				}
			}

			return;
		}


		if (suspendUpdates)
		{
			carMainColliderScript.DisableAllPartCollidersBecauseCarOutOfView();
			DisableCarOnWorldColliders();
			if (carOnBikeCollider.enabled)
			{
				DisableCarOnBikeCollider();
			}
			return;
		}


		//Log the car's velocity
		ForwardSpeed = Transform.InverseTransformDirection(Rigidbody.velocity).z;

		for (int i = 0; i < allWheelColliders.Length; i++)
		{
			var wheelCollider = allWheelColliders[i];
			WheelHit hit;
			wheelCollider.GetGroundHit(out hit);

			wheelSlip[i] = hit.forwardSlip;
			wheelRPM[i] = wheelCollider.rpm;
		}


		if (suspendUpdates || !RROverseer.IsGameplayModeActive)
		{
			return;
		}

		thisCarVelocity = Rigidbody.velocity;

		iteratorThresholdForCarFlippedCheck++;
		totalForcesToApplyThisFixedUpdate = Vector3.zero;

        if (thresholdForCarFlippedCheck == iteratorThresholdForCarFlippedCheck)//we only do this check every once in a while because its an expensive thing to do
        {
			iteratorThresholdForCarFlippedCheck = 0;
			WheelHit hit;
			bool allWheelsGrounded = true;
			for (int i = 0; i < allWheelColliders.Length; i++)
			{
				WheelCollider wheel = allWheelColliders[i];
				if (!wheel.GetGroundHit(out hit))
				{
					allWheelsGrounded = false;
					break;
				}
			}

			amITouchingTheGround = allWheelsGrounded;
			float angle = transform.localEulerAngles.z;	
			
			if(angle > 90 && angle < 270)
			{	//just turn off the engine forces for a bit when the RRCar flips.
				TemporarilyDisableEngine(.5f);
				isCarFlipped = true;
			}
			else
			{
				isCarFlipped = false;
			}						
		}
		
		if (shouldWeApplyAdditionalGravity)
		{			
			totalForcesToApplyThisFixedUpdate += additionalGravityVector;
		}

		//If this is NOT a debug car, fuckin' drive.
		if (!thisIsADebugCar)
		{						
			//Only update the car's steering and torque if it's not destroyed.
			if (healthTracker.isAlive)
			{
				UpdateSteering();
			}



			if (AIController as RRAdvancedCarAIController != null)
			{
				var advAIController = (RRAdvancedCarAIController)AIController;

				if (advAIController.applyRubberbanding == true)
				{
					//Get the nearest player.
					ApplyEnhancedRubberbanding();
				}

			}
			
		}

		if (totalForcesToApplyThisFixedUpdate != Vector3.zero)
		{
			Rigidbody.AddForce(totalForcesToApplyThisFixedUpdate, ForceMode.Acceleration);
		}


		ApplyForwardMotorTorque();
		ApplyBrakeTorque();



		if (limitMaxYVelocity)	//There was a huge issue where enemy cars were going high into the sky. This fixed it for the most part.
		{
			var velocity = thisCarVelocity;
			if (velocity.y > 11)
			{
				velocity.y = 11;
				Rigidbody.velocity = velocity;
			}
		}

	}

	#endregion







	#region OnDrawGizmos
	private void OnDrawGizmos()
	{
		if(C4attachPointsParent!= null)
		{
			for(int i=0; i< C4attachPointsParent.childCount; i++)
			{
				Gizmos.DrawIcon(C4attachPointsParent.GetChild(i).position, "C4Attach.png",false);
			}
		}
	}

	#endregion




	#endregion




	#region RRActuatable
    public bool IsCarRRInitialized { get; private set; }

    public void RRInitializeCar(RRAdvancedCar advancedCar)
    {
        if (IsCarRRInitialized)
            return;

		if (OnlineMultiplayerController.onlineModeOn)
			return;



        healthTracker = GetComponent<CarHealthTracker>();
        healthTracker.RRInitializeHealthTracker(advancedCar);

		if (engineAudioSource != null)
		{
			if(advancedCar != null)
			{
				if(engineAudioSource.clip == null)
					PDLogger.LogWarning(this, "Asset-No engine audio ckip setup for this car: " + name);
			}
		}
		else
		{
			PDLogger.LogWarning(this, "Asset-No engine audio source setup for this car: " + name);
		}



		ConfigureHeadlights();
      
        if (carMeshGameObject == null)
        {
            Debug.LogError("You must assign a carMeshGameObject to " + name);
        }

        if (CarMainColors.Count == 0)
        {
            Debug.LogError("You must setup car colors for " + name);
        }

        allVehicleMeshes = carMeshGameObject.GetComponentsInChildren<MeshRenderer>(true);

        if (allVehicleMeshes.Length == 0)
        {
            Debug.LogError("It seems like there are no meshes for " + name);
        }
        

        var allChildDamagedMeshes = carMeshGameObject.GetComponentsInChildren<DamagedCarPart>();
        for(int i=0; i<allChildDamagedMeshes.Length; i++)
        {
            damageMeshes.Add(new DamagePartState(allChildDamagedMeshes[i]));
        }


        wheels = new Wheel2[frontWheels.Length + rearWheels.Length];

		if(carOnBikeCollider == null)
		{
			Debug.LogError("The carOnBikeCollider variable is unnassigned in the CarScript for car: " + name);
			RRUtility.ErrorPause();
		}

		//Setup our car's health!

		carMainColliderScript = GetComponent<CarMainColliderScript>();
		if(carMainColliderScript == null)
		{
			Debug.LogWarning("Car '" + this.name + "' is missing its main car collider script.", this.gameObject);
			RRUtility.ErrorPause();
		}

		carMainColliderScript.RRInitializeHpCollider(healthTracker);

		for(int i=0; i<carOnWorldColliders.Length; i++)
		{
			var colliderScript = carOnWorldColliders[i].GetComponent<HPColliderScript>();
			if(colliderScript)
			{
				colliderScript.RRInitializeHpCollider(healthTracker);
			}
		}

		additionalGravityVector = Vector3.down * additionalGravityForce;


		carPartHealthTrackers =  gameObject.GetComponentsInChildren<CarPartHealthTracker>();
		for(int i=0; i< carPartHealthTrackers.Length; i++)
		{
			carPartHealthTrackers[i].RRInitializeHealthTracker(advancedCar);
		}
	


		//Store our car's initial angular drag so that we can set it back afterwards
		initAngularDrag = Rigidbody.angularDrag;
		InstantiateAIPrefab();


		//Setup the car to a random color

		if(shouldWeSetAColorToThisCar == true) 
		{
			AIController.AssociatedCar.SetCarToRandomColor();
		}
	

		//The car isn't active now, so disable the collider that the player collides with.
		DisableCarOnBikeCollider();

		initialHorizontalWheelFriction = allWheelColliders[0].sidewaysFriction;

		IsCarRRInitialized = true;
	}

	private void Online_InitializeCarForMultiplayer()
	{
		roadPosition = new RoadPosition(OnlineMultiplayerController.Instance.roadData.nodes);

		healthTracker = GetComponent<CarHealthTracker>();
		healthTracker.RRInitializeHealthTracker(null);

		if (engineAudioSource != null)
		{
			if(GetComponent<RRAdvancedCar>() != null)
			{
				if(engineAudioSource.clip == null)
					PDLogger.LogWarning(this, "Asset-No engine audio ckip setup for this car: " + this.NullSafeName());
			}
		}
		else
		{
			PDLogger.LogWarning(this, "Asset-No engine audio source setup for this car: " + this.NullSafeName());
		}

		if(OnlineMultiplayerController.Instance.thisComputerIsServer==true && OnlineMultiplayerController.Instance.serverComputerIsHost==false)
		{
			carMeshGameObject.SetActive(false);
		}
		else
		{
			allVehicleMeshes = carMeshGameObject.GetComponentsInChildren<MeshRenderer>(true);

			var allChildDamagedMeshes = carMeshGameObject.GetComponentsInChildren<DamagedCarPart>();
			for(int i=0; i<allChildDamagedMeshes.Length; i++)
			{
				damageMeshes.Add(new DamagePartState(allChildDamagedMeshes[i]));
			}
		}

		

		wheels = new Wheel2[frontWheels.Length + rearWheels.Length];

		if(carOnBikeCollider == null)
			Debug.LogError("CarOnBikeCollider reference not set for car: " + this.gameObject.name, this.gameObject);

		//Setup our car's health!

		carMainColliderScript = GetComponent<CarMainColliderScript>();

		carMainColliderScript.MultiplayerInitialize();

		additionalGravityVector = Vector3.down * additionalGravityForce;

		SetupCenterOfMass();


		carPartHealthTrackers =  gameObject.GetComponentsInChildren<CarPartHealthTracker>();
		for(int i=0; i< carPartHealthTrackers.Length; i++)
		{
			carPartHealthTrackers[i].RRInitializeHealthTracker(null);
		}


		//Store our car's initial angular drag so that we can set it back afterwards
		initAngularDrag = Rigidbody.angularDrag;
		InstantiateAIPrefab();


		//Setup the car to a random color
		if ((OnlineMultiplayerController.Instance.thisComputerIsServer==true) && (OnlineMultiplayerController.Instance.serverComputerIsHost==false))
		{
			shouldWeSetAColorToThisCar = false;
		}
		if(shouldWeSetAColorToThisCar == true) 
		{
			AIController.AssociatedCar.SetCarToRandomColor();
		}


		//We'll enable these when we call RRActuate. For now the car idles. This allows for better visual data parsing.
		DisableCarOnBikeCollider();
		DisableCarOnWorldColliders();
		Rigidbody.isKinematic = true;
		AIController.MultiplayerInitialize();

		//Disable the close pass zone for performance
		if(OnlineMultiplayerController.Instance.thisComputerIsServer==true)
		{
			disableClosePassZone();
			
		}

	}




	public void RRTeardownCar()
    {
        if (!IsCarRRInitialized)
            return;

        AIController.RRTeardownCarAI();

        IsCarRRInitialized = false;
    }
	#endregion


	#region RRInitializeForScenePhase
    public bool IsCarRRInitializedForScene { get; private set; }


    public void RRInitializeCarForScene()
    {
        if (IsCarRRInitializedForScene)
            return;

		var thisAdvancedCar = GetComponent<RRAdvancedCar>();
		if(thisAdvancedCar != null)
		{
			roadPosition = thisAdvancedCar.RoadPosition;
		}
		else if(true==OnlineMultiplayerController.onlineModeOn)
		{
			roadPosition = new RoadPosition(OnlineMultiplayerController.Instance.roadData.nodes);
		}
		else
		{
			roadPosition = new RoadPosition(BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoad.nodes);	
		}


		if(OnlineMultiplayerController.onlineModeOn==true)
		{
			Online_InitializeCarForMultiplayer();
		}
		else
			AIController.RRInitializeCarAIForScene();


		SetupLOD();


        IsCarRRInitializedForScene = true;
    }


    public void RRTeardownCarForScene()
    {
        if (!IsCarRRInitializedForScene)
            return;

        AIController.RRTeardownCarAIForScene();

        roadPosition = null;
        IsCarRRInitializedForScene = false;
    }
    #endregion

    public bool IsCarRRActuated { get; private set; }
    public void RRActuateCar()
    {
        if (IsCarRRActuated)
            return;

        healthTracker.RRActuateHealthTracker();
        AIController.RRActuateCarAI();


		var aiDataContainer = BradaNo.Tools.Manager<RROverseer>.Instance.AIData;
		
		if (isAnAdvancedCar == false)
		{
			//Setup our variables for MaxMotorTorque, steeringMultiplier
			MaxMotorTorque = aiDataContainer.TrafficCarMaxMotorTorque;
			steeringMultiplier = aiDataContainer.TrafficCarSteeringMultiplier;


		}

        SetupWheelColliders();
        SetupCenterOfMass();
        EnableCarOnBikeCollider();
        EnableCarOnWorldColliders();
        carMainColliderScript.RRActuateHpCollider();

        engineAudioSource.Play();
        suspendUpdates = false;
        enabled = true;
		StartCoroutine(SetupCenterOfMassNextFrame());
        IsCarRRActuated = true;



		if (OnlineMultiplayerController.onlineModeOn)
		{

			AIController.moveOnlineCar = true;	//So that the move command will be sent to players


			if(OnlineMultiplayerController.Instance.thisComputerIsServer==true)
			{
				if(OnlineMultiplayerController.Instance.serverComputerIsHost==false)	//If not the host we need all the cars setup without colliders
				{
					DisableCarOnBikeCollider();
					DisableCarOnWorldColliders();
				}
			}
			else	//If we're a client we need all the cars to have colliders
			{
				EnableCarOnBikeCollider();
				EnableCarOnWorldColliders();
			}

			
		}

	}


	public void ShutdownCarMovement()
	{
		for (int i = 0; i < allWheelColliders.Length; i++)
		{
			WheelCollider wheelCollider = allWheelColliders[i];
			wheelCollider.motorTorque = 0;
		}


        AIController.RRDeactuateCarAI();
		StopAllCoroutines();
        engineAudioSource.Stop(); //Stop the engine so we don't run 200,000    
        enabled = false;
		suspendUpdates= true;
	}



	public void RRDeactuateCar()
    {
		ShutdownCarMovement();

        healthTracker.RRDeactuateHealthTracker();
        carMainColliderScript.RRDeactuateHpCollider();

        IsCarRRActuated = false;
    }
	#endregion
    #endregion


    #region Medium Setter/Getters
    public void SetCarToRandomColor()
	{
		if (ColorChangingMaterial == null)
		{
			Debug.LogWarning("Car " + name + " is missing a reference to the Color Changing Material.", this.gameObject);
			return;
		}

		var color = CarMainColors.Random();

		//We need to locate all our color changing materials in this car, but we don't know exactly what their materials are named.
		for (int i = 0; i < allVehicleMeshes.Length; i++)
		{
			var vehicleMesh = allVehicleMeshes[i];
			if (vehicleMesh != null)
			{
				bool replacedColorMaterial = false;
				var sharedMaterials = vehicleMesh.sharedMaterials;
				if (sharedMaterials == null)
				{
					PDLogger.LogWarningFormat(vehicleMesh, "Car '{0}' has a null material in MeshRenderer '{1}'", name,
						vehicleMesh.name);
					continue;
				}

				for (int j = 0; j < sharedMaterials.Length; j++)
				{
					if (sharedMaterials[j] == null)
					{
						PDLogger.LogWarningFormat(vehicleMesh, "Car '{0}' has a null material in MeshRenderer '{1}'", name,
							vehicleMesh.name);
						continue;
					}

					//If this material was assigned the CarMain material in the car definition, we need to convert it to an color changing material
					if (sharedMaterials[j].name == ColorChangingMaterial.name)
					{
						replacedColorMaterial = true;

						//Set the car's material to a copy of the same face-designation material, but with the car's main color
						var sourceMaterial = sharedMaterials[j];
						//Make sure the cache for our source material has been initialized
						if (!colorChangeMaterialInstances.ContainsKey(sourceMaterial))
						{
							colorChangeMaterialInstances[sourceMaterial] = new Dictionary<Color, Material>(20);
						}
						var instances = colorChangeMaterialInstances[sourceMaterial];

						//See if we can find our new material instance in the cache object
						if (!instances.ContainsKey(color))
						{
							//if not, create a new instance and save it to the cache object
							var newMaterial = new Material(sourceMaterial);
							//also make sure the material is named correctly
							newMaterial.name =
								$"{sourceMaterial.name} (r{color.r:0.00}, g{color.g:0.00}, b{color.b:0.00})";
							newMaterial.color = color;
							instances[color] = newMaterial;
						}

						//Assign the cached instance to our meshrenderer
						sharedMaterials[j] = instances[color];
					}
				}

				if (replacedColorMaterial)
				{
					vehicleMesh.materials = sharedMaterials;
				}
			}
		}
	}

    public void ConfigureHeadlights()
    {
        if (headLights != null)
        {
            //Setup the car's headlights

			if(OnlineMultiplayerController.onlineModeOn)
			{
				if(OnlineMultiplayerController.Instance.cameraPrefabFromScene.Settings.CarHeadlightsOn)
				{
					headLights.SetActive(true);
					var brightnessScaler = headLights.GetComponent<HeadlightFlareBrightnessScaler>();
					if(brightnessScaler!=null)
						brightnessScaler.SetupCarHeadlights(this);
				}
				else
					headLights.SetActive(false);

				return;
			}

			if (RRGameMode.Current.SceneCamera.Settings.CarHeadlightsOn)
            {
                headLights.SetActive(true);
				var brightnessScaler = headLights.GetComponent<HeadlightFlareBrightnessScaler>();
				if(brightnessScaler!=null)
					brightnessScaler.SetupCarHeadlights(this);
            }
            else
                headLights.SetActive(false);
        }
    }

    public void ToggleHeadLights(bool headLightsToggle)
    {
        if (headLights != null)
        {
            headLights.SetActive(headLightsToggle);
        }
    }




    public void SetupWheelColliders()
    {
		int currentWheelNumber = 0;
        for (int i = 0; i < frontWheels.Length; i++)
        {
            Transform trans = frontWheels[i];
            wheels[currentWheelNumber] = SetupWheel(trans, true, frontWheelColliders[currentWheelNumber]);
			currentWheelNumber++;
        }

        for (int i = 0; i < rearWheels.Length; i++)
        {
            Transform trans = rearWheels[i];
            wheels[currentWheelNumber] = SetupWheel(trans, false, allWheelColliders[currentWheelNumber]);
			currentWheelNumber++;
		}
    }




    public void PlayEngineAudio()
	{
		if (engineAudioSource != null && engineAudioSource.clip != null)
		{
			engineAudioSource.Play();			
		}
	}




    //Helper methods for our rubberbanding logic
    public void GetNearestPlayer()
	{

		nearestPlayerSqrDistance = float.MaxValue;
		nearestPlayerBikeScript = null;

		Vector3 currentPosition =  Transform.position;

		int playerNumber;
		for (playerNumber = 0; playerNumber < RRGameMode.Current.Players.Count; playerNumber++)
		{
			Transform playerTransform = RRGameMode.Current.Players[playerNumber].actor.VehicleTransform;

			var curDist = (playerTransform.position - currentPosition).sqrMagnitude;
			if (nearestPlayerSqrDistance > curDist)
			{
				nearestPlayerSqrDistance = curDist;				
				nearestPlayerBikeScript = playerTransform.GetComponent<RRBike>();
			}
		}

		if (nearestPlayerBikeScript != null)
		{
			var dot = Vector3.Dot(nearestPlayerBikeScript.bikePosition - currentPosition, nearestPlayerBikeScript.bikeTransformForward);
			if (dot > 0)
			{
				isInFrontOfPlayer = false;
			}
			else if (dot < 0)
			{
				isInFrontOfPlayer = true;
			}
		}
    }

    public void SetupLOD()
    {        
        lodGroup = carMeshGameObject.GetComponent<LODGroup>();
        if (lodGroup != null)
        {        
            LOD[] grandmasBoobies = lodGroup.GetLODs();
            if(grandmasBoobies.Length > 0)
            {        
                grandmasBoobies[0].screenRelativeTransitionHeight = QualitySettingsManager.CurrentQualityLevel.trafficLodValue;
            }
            lodGroup.SetLODs(grandmasBoobies);
			GetInitialLODValues();
        }
    }   
    
    public int GetCurrentLODGRoup()
    {
        if(lodGroup == null)
        {
            lodGroup = carMeshGameObject.GetComponent<LODGroup>();
        }
        if(lodGroup == null)//The car is not lod'd
        {
            return 0;
        }

        LOD[] lodz = lodGroup.GetLODs();
        for (int i = 0; i < lodGroup.lodCount; i++)
        {
            if (lodz[i].renderers[0].enabled == true)
            {
                return i;
            }
        }
        
        return 0;
    }
    #endregion

    #region medium helpers

    private void ApplyForwardMotorTorque()
	{
		//If we're debugging with throttle control, set throttle to one.
		if (thisIsADebugCar)
		{
			throttle = 1;
            if (ForwardSpeed > 65)
            {
                throttle = 0;
            }
		}


		
		//We don't want to apply full throttle if our car has flipped over - only brakes.
		if (isCarFlipped)
		{
			for (int i=0; i< allWheelColliders.Length; i++)
			{
				var wheelCollider = allWheelColliders[i];
				wheelCollider.motorTorque = 0;
			}
			return;
		}

		if(carAtEndOfPath==true)
		{
			handbrake = false;
			for (int i=0; i< allWheelColliders.Length; i++)
			{
				var wheelCollider = allWheelColliders[i];
				wheelCollider.motorTorque = 0;
			}
			return;
		}

		//If our car is at a complete stop, let's turn away the throttle.
		//This allows us to turn out our cars properly when they're not going anywhere.
		if (wheelSlip[0] == 1)
		{
			for (int i=0; i< allWheelColliders.Length; i++)
			{
				var wheelCollider = allWheelColliders[i];
				wheelCollider.motorTorque = 0;
			}
			return;
		}
		
        if(engineTemporarilyDisabled)
        {
            for (int i = 0; i < allWheelColliders.Length; i++)
            {
                var wheelCollider = allWheelColliders[i];
                wheelCollider.motorTorque = 0;
            }
            return;
        }
		
		if(healthTracker.isAlive)
		{
			motorTorqueTurnedOffOnDeadCar = false;
		}
		else
		{
			if(motorTorqueTurnedOffOnDeadCar == false)
			{
				motorTorqueTurnedOffOnDeadCar = true;
				for (int i=0; i< allWheelColliders.Length; i++)
				{
					var wheelCollider = allWheelColliders[i];
					wheelCollider.motorTorque = 0;
				}
			}
			return;
		}


        currentMotorTorque = (MaxMotorTorque) * throttle;
		


        for (int i=0; i< allWheelColliders.Length; i++)
        {
            var wheelCollider = allWheelColliders[i];
			wheelCollider.motorTorque = currentMotorTorque;

			if(OnlineMultiplayerController.onlineModeOn)
			{
				wheelCollider.motorTorque = 0;
			}
        }
    }



	private void ApplyBrakeTorque()
	{
		//Apply brake torque and handbrake

		if(healthTracker.isAlive)
		{
			if (fullBrake)
			{
				if(isAnAdvancedCar == false)
				{
					for( int i=0; i<allWheelColliders.Length; i++)
					{
						WheelCollider wheelCollider = allWheelColliders[i];
						wheelCollider.brakeTorque = .3f; //Whoa, BRAKE TIME, OUR FORCE (for the brake) is .3, that sure is heavy.
					}
				}
			}
			else if (applyNormalBrakeThisFixedUpdate || handbrake)
			{
				if (ForwardSpeed > 20 && isAnAdvancedCar == false) //When going at a slow speed, we don't need or want the braking
				{
					for (int b = 0; b < allWheelColliders.Length; b++)
					{
						WheelCollider wheelCollider = allWheelColliders[b];
						wheelCollider.brakeTorque = 0;//0 is our brake's init stage.
					}

					float force = (Rigidbody.mass / brakeForceDivisor);
					Vector3 negative = new Vector3(0, 0, -force);

					Rigidbody.AddRelativeForce(negative, ForceMode.Acceleration);
				}
				else if(isAnAdvancedCar == true)
				{
					for (int b = 0; b < allWheelColliders.Length; b++)
					{
						WheelCollider wheelCollider = allWheelColliders[b];
						wheelCollider.brakeTorque = brakeForceForAdvCars;
					}
				}
			}
			else
			{
				for (int i = 0; i < allWheelColliders.Length; i++)
				{
					WheelCollider wheelCollider = allWheelColliders[i];
					wheelCollider.brakeTorque = 0;
				}
			}
		}
	}

	private void UpdateSteering()
	{	
		//We don't want to be doing steering updates every physics tick for the simple cars because their control has been determined.
		updateSteeringEveryOtherFixedUpdateBoolCheck = !updateSteeringEveryOtherFixedUpdateBoolCheck;
		if (updateSteeringEveryOtherFixedUpdateBoolCheck == false)
			return;

		if(AIController.isThisACarRainVehicle)
			return;
		
		var factor = ForwardSpeed;

		if (isAnAdvancedCar == false && ForwardSpeed < 20)
		{
	
			factor = Mathf.Clamp(factor, 0, 80);
			factor *= 0.0125f;
			
		}
		else
		{
			factor = 1;
		}
        

        if (AIController.areWeDrivingOnPath)
        {
			if(isAnAdvancedCar == false)
			{
				var localTarg = Transform.InverseTransformDirection(AIController.targetPositionForDriveOnPath - Transform.position).normalized;

				float turnDegree = localTarg.x * 2;  //So this is cool - it returns what percent to the side of the car the target is - I can then multiply that to my steering to turn to where the target is.
				turnDegree = Mathf.Clamp(turnDegree, -.7f, .7f);

				if(Mathf.Abs(turnDegree) < .1f)
				{
					turnDegree *= .5f; //When the target is almost in line with the car, we want our steering to be less sensitive.  Otherwise it cars will oversteer and create an unnatural looking weave on highways.
				}
				else
				{
					turnDegree *= .9f;
				}

				
				steer = turnDegree;
			}
			
			float turnAmount = steer * steeringMultiplier;        
			Vector3 turnForce = Vector3.up * carSteerCurve.Evaluate(factor) * turnAmount;
			Rigidbody.AddRelativeTorque(turnForce, ForceMode.Acceleration);
        }
        else
        {			
			Vector3 torque = (Vector3.up * steer) * carSteerCurve.Evaluate(factor) * steeringMultiplier;
			Rigidbody.AddRelativeTorque(torque, ForceMode.Acceleration);
        }
    }


    private void ApplyEnhancedRubberbanding()
	{
		if (AIController.forwardSpeed < 30)
		{
			return;
		}

		GetNearestPlayer();

		if (this.nearestPlayerSqrDistance > 60*60)	//distance is too large to worry about magnets for now. NOT SO REALISTIC, I KNOW.
		{
			return;
		}

		var advAiController = (RRAdvancedCarAIController)AIController;

		if(advAiController.myAllegiance == nearestPlayerBikeScript.AssociatedActor.allegiance)	//A magnetic player will never slow down his own racer.
		{
			return;
		}

		//Beat HyperAggressive cars
		float mult = 1;
		if (advAiController.areWeHyperAggressive)
			mult = 1.25f;


		RRBike pBikeScript = nearestPlayerBikeScript;
		bool isInFrontOfPlayer = this.isInFrontOfPlayer;
		float nearestPlayerSqrDistance = this.nearestPlayerSqrDistance;

		if (pBikeScript != null)
		{
			if(advAiController.myAllegiance == pBikeScript.AssociatedActor.allegiance)	//A magnetic player will never slow down his own racer.
			{
				return;
			}

			if(pBikeScript.IsNitroOn == true)
			{
				return;
			}

			//Store our calculated magnet force in this variable

			Vector3 magnetForce = Vector3.zero;
			var localVelocity = Transform.InverseTransformDirection(thisCarVelocity);
			var vectorForward = Transform.forward;

			//Process of attracting the enemy vehicle to the player's vehicle.


			if (isInFrontOfPlayer==false)
            {
				//Make sure our blackhole attraction multiplier doesn't change based on the car's speed - we need the balance to be constant
				//probably so that we're fair?

				magnetForce = pBikeScript.bikeTransformForward * blackHoleAttractionMultiplier * mult * 1.3f;

				
					
					if (nearestPlayerSqrDistance > 35*35 && advAiController.areWeHyperAggressive == true)
					{
						magnetForce = pBikeScript.bikeTransformForward * blackHoleAttractionMultiplier * 2.3f;
					}
				

				if (localVelocity.z > (pBikeScript.ForwardSpeed*1.05f))
				{
					if (nearestPlayerSqrDistance < 7*7)
					{
						float brakeForceWithRelation = localVelocity.z - pBikeScript.ForwardSpeed;
						if(brakeForceWithRelation > 2)
							brakeForceWithRelation*=.4f;

						magnetForce -= vectorForward * 10 * brakeForceWithRelation;
					}
					else if (nearestPlayerSqrDistance < 12 * 12)
					{
						float brakeForceWithRelation = localVelocity.z - pBikeScript.ForwardSpeed;
						if (brakeForceWithRelation > 2)
							brakeForceWithRelation *= .2f;

						magnetForce -= vectorForward * 7 * brakeForceWithRelation;
					}
					else if (nearestPlayerSqrDistance < 25 * 25)
					{
						float brakeForceWithRelation = localVelocity.z - pBikeScript.ForwardSpeed;
						if (brakeForceWithRelation > 8)
							brakeForceWithRelation *= .13f;

						magnetForce -= vectorForward * 3 * brakeForceWithRelation;
					}

				}
			}
            else
            {
				magnetForce = -pBikeScript.bikeTransformForward * blackHoleAttractionMultiplier * mult;

					if (nearestPlayerSqrDistance > 35*35 && advAiController.areWeHyperAggressive == true)
					{
						magnetForce = -pBikeScript.bikeTransformForward * blackHoleAttractionMultiplier * 2.3f;
					}
				

				if (localVelocity.z > 30 && localVelocity.z < (pBikeScript.ForwardSpeed*.97f))
				{
					float brakeForceWithRelation = 1;
					if (nearestPlayerSqrDistance < 7*7)
					{
						brakeForceWithRelation = pBikeScript.ForwardSpeed - localVelocity.z;
						if (brakeForceWithRelation > 2)
							brakeForceWithRelation *= .4f;

						magnetForce += vectorForward * 14 * brakeForceWithRelation;
                        
					}
					else if (nearestPlayerSqrDistance < 12 * 12)
					{
						brakeForceWithRelation = pBikeScript.ForwardSpeed - localVelocity.z;
						if (brakeForceWithRelation > 5)
							brakeForceWithRelation *= .2f;

						magnetForce += vectorForward * 5 * brakeForceWithRelation;
					}
					else if(nearestPlayerSqrDistance < 25 * 25)
					{
						brakeForceWithRelation = pBikeScript.ForwardSpeed - localVelocity.z;
						if (brakeForceWithRelation > 8)
							brakeForceWithRelation *= .13f;

						magnetForce += vectorForward * 3 * brakeForceWithRelation;
					}
				}

			}


			magnetForce.y = 0;	//We don't want the rubberbanding to send the car into the sky!

			totalForcesToApplyThisFixedUpdate += magnetForce;
			Debug.DrawRay(Transform.position, magnetForce.normalized * 5, Color.red);
		}
	}




	public void ResetVehicleToStartingConditions(bool isCarRainOrCrazyMode = false)
	{
        limitMaxYVelocity = true;
		
		carAtEndOfPath= false;

        engineTemporarilyDisabled = false;
        currentEngineDisableTime = 0;


		
		steer = 0;
		handbrake = false;
        if (!OnlineMultiplayerController.onlineModeOn)
        {
			for (int i = 0; i < allWheelColliders.Length; i++)
			{
				WheelCollider dickWheel2 = allWheelColliders[i];
				dickWheel2.brakeTorque = 0;
			}
		}

        //headlights is determined by your camera's configuration
        if (!OnlineMultiplayerController.onlineModeOn)
        {
			var playerList = RRGameMode.Current.Players;
			if (playerList.Count > 0)
			{
				var camera = playerList[0].rrCamera;    //This seems really bad, but we're only going to check the first player as representative of the game's config
				if (camera != null)
				{
					if (camera.Settings.CarHeadlightsOn)
						ToggleHeadLights(true);
				}
			}			
		}
		else
		{
			var RRCam = OnlineMultiplayerController.Instance.cameraPrefabFromScene;
			if(OnlineMultiplayerController.Instance.thisComputerIsServer==true && OnlineMultiplayerController.Instance.serverComputerIsHost==false)
			{
				ToggleHeadLights(false);
			}
			else if (RRCam != null)
				ToggleHeadLights(RRCam.Settings.CarHeadlightsOn);
		}
        

		//Some of our functions in UpdateTrafficOnTrackWithTurns() require knowledge of if the car is using its brakes or not.  We need this variable to be accurate for this reason.
		fullBrake = false;

		AIController.RRActuateCarAI();

        if (!OnlineMultiplayerController.onlineModeOn)
        {
			EnableCarOnWorldColliders();

			for (int i = 0; i < allWheelColliders.Length; i++)
			{
				WheelCollider clothSucks = allWheelColliders[i];
				clothSucks.enabled = true;
				clothSucks.motorTorque = 0;
			}
		}
		

		if (horizontalFrictionPermanentlyReduced == true)
		{
			for (int i = 0; i < allWheelColliders.Length; i++)
			{
				allWheelColliders[i].sidewaysFriction = initialHorizontalWheelFriction;
			}
		}
		horizontalFrictionPermanentlyReduced = false;

		if (isCarRainOrCrazyMode == false)
		{
			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;

			StartCoroutine(ResetVelocityandAngularVelocityNextFrame());

			StartCoroutine(ZeroOutAngularVelocityDuringReEnable());
		}
		SetInitialLODValues();
	}



	private void GetInitialLODValues()
	{
		var lodGr = carMeshGameObject.GetComponent<LODGroup>();
		if (lodGr != null)
		{
			LOD[] grandmasBoobies = lodGr.GetLODs();
			if (grandmasBoobies.Length > 0)
			{
				initialLODValue = grandmasBoobies[0].screenRelativeTransitionHeight;
			}
		}
	}

	private void SetInitialLODValues()
	{
		var lodGr = carMeshGameObject.GetComponent<LODGroup>();
		if (lodGr != null)
		{
			LOD[] grandmasBoobies = lodGr.GetLODs();
			if (grandmasBoobies.Length > 0)
			{
				grandmasBoobies[0].screenRelativeTransitionHeight = initialLODValue;
			}
			lodGr.SetLODs(grandmasBoobies);
		}
	}

	public void RepairVehicle()
	{
		healthTracker.SimpleCarRemovedFromTrack();

		for(int i=0; i< carPartHealthTrackers.Length; i++)
		{
			carPartHealthTrackers[i].StopAllCoroutines();
			carPartHealthTrackers[i].ResetHealthScript();
		}

        //Reset all of our damage meshes back to their initial state
        for (int i = 0; i < damageMeshes.Count; i++)
        {
            var damagedPart = damageMeshes[i];
            damagedPart.script.transform.parent = damagedPart.initialParent;
            damagedPart.script.transform.localPosition = damagedPart.initialPosition;
            damagedPart.script.transform.localRotation = damagedPart.initialRotation;
            damagedPart.script.DisableThisDamageMesh();
        }
	}

	IEnumerator ZeroOutAngularVelocityDuringReEnable()
	{
		for (int i = 0; i < 60; i++)
		{			
			yield return new WaitForFixedUpdate();

			Rigidbody.angularVelocity = Vector3.zero;
		}

	}


	IEnumerator ResetVelocityandAngularVelocityNextFrame()
    {
		yield return new WaitForFixedUpdate();

		yield return new WaitForFixedUpdate();

		Rigidbody.velocity = Rigidbody.gameObject.transform.forward * AIController.maxPossibleSpeed * .5f;		

		Rigidbody.angularVelocity = Vector3.zero;
	}

	public void ModifyNumberOfNearbyActors(int actorNumberChange, Transform actorTransform)
	{
		nearbyActorTriggerZones += actorNumberChange;
		if (actorNumberChange == 1)
		{
			nearbyActorsTransforms.Add(actorTransform);
			if(ActorsAreNearby_Event!=null)
				ActorsAreNearby_Event(this, nearbyActorsTransforms);
		}
		else if(actorNumberChange == -1)
		{
			nearbyActorsTransforms.Remove(actorTransform);
		}

	}

    private void EnableCarOnBikeCollider()
    {
		if (isAnAdvancedCar == false)
		{
			if (carOnBikeCollider.enabled == false)
			{
				carOnBikeCollider.enabled = true;
				SetupCenterOfMass();
			}
		}
	}

    public void DisableCarOnBikeCollider()
    {
		if (isAnAdvancedCar == false)
		{
			if (carOnBikeCollider.enabled == true)
			{
				carOnBikeCollider.enabled = false;
				SetupCenterOfMass();
			}
		}
    }

    private void EnableCarOnWorldColliders()
    {
        if (carOnWorldColliders[0].enabled == false)
        {
            for (int i = 0; i < carOnWorldColliders.Length; i++)
            {
                carOnWorldColliders[i].enabled = true;
            }
            SetupCenterOfMass();
        }
    }

    public void DisableCarOnWorldColliders()
    {
        if (carOnWorldColliders[0].enabled == true)
        {
            for (int i = 0; i < carOnWorldColliders.Length; i++)
            {
                carOnWorldColliders[i].enabled = false;
            }
            for (int i = 0; i < allWheelColliders.Length; i++)
            {
                var wheel = allWheelColliders[i];
                wheel.enabled = false;
            }
        }
    }



	public void TemporarilyReduceAngularDrag()
	{
		angularDragTemporarilyReduced = true;
		momentWhenAngularDragReduced = Time.time;
		Rigidbody.angularDrag = initAngularDrag * ReducedAngularDragMultiplier;
	}
		

		public void TemporarilyDisableEngine(float disableLength)
    {
		if (engineTemporarilyDisabled == false)
		{
			engineTemporarilyDisabled = true;
			currentEngineDisableTime = disableLength;
			throttle = 0;
            for (int i = 0; i < allWheelColliders.Length; i++)
            {
                var wheelCollider = allWheelColliders[i];
                wheelCollider.motorTorque = 0;
            }
		}
	}

	public void UpdateDisableTimers()
	{
		//Disable the engine -if this is a vortex bike, this will also disable our brakelights for a bit.
		if (currentEngineDisableTime > 0)
		{
			currentEngineDisableTime -= Time.deltaTime;
		}
		if (engineTemporarilyDisabled == true && currentEngineDisableTime <= 0)
		{
			engineTemporarilyDisabled = false;
		}

		//Reduce our car's angular drag
		if(angularDragTemporarilyReduced==true && Time.time > (momentWhenAngularDragReduced+TimeToReduceAngularDragFor))
		{
			angularDragTemporarilyReduced = false;
			Rigidbody.angularDrag = initAngularDrag;
		}
	}


	public void PermanentlyReduceSidewaysTireFriction()
	{

		horizontalFrictionPermanentlyReduced = true;
		var sidewaysFriction = allWheelColliders[0].sidewaysFriction;
		sidewaysFriction.stiffness = 1.25f;
		for (int i = 0; i < allWheelColliders.Length; i++)
		{
			allWheelColliders[i].sidewaysFriction = sidewaysFriction;
		}
	}

	public void DisableYVelocityLimitation()
	{
		limitMaxYVelocity = false;
	}





	//This is a lower overhead version of the emissive code
	private void UpdateEmissives()
	{
		if(emissiveLightTimer == 0)
		{
			return;
		}

		emissiveTimer += Time.deltaTime;

		if (emissiveTimer >= emissiveLightTimer)
		{
			emissiveTimer = 0;
            var materials = carMeshGameObject.GetComponent<Renderer>().materials;
			if (flipflop)
			{
				for (int i = 0; i < materials.Length; i++)
				{
					materials[i].SetColor("_EmissionColor", Color.white * emissiveLightMin);
				}
			}
			else
			{
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetColor("_EmissionColor", Color.white * emissiveLightMax);
                }
            }

			flipflop = !flipflop;
		}
	}

	

	public void enableClosePassZone()
	{

		if(closePassController!= null)
		{
			closePassController.gameObject.SetActive(true);
		}
	}

	public void disableClosePassZone()
	{
		if(closePassController!= null)
		{
			closePassController.gameObject.SetActive(false);
		}
	}


	private void InstantiateAIPrefab()
	{
		if (carAIPrefab == null)
		{
			PDLogger.LogWarning(this, "The CarAIPrefab variable is unnassigned in the CarScript for car " + name);
			return;
		}

		//Instantiate the car AI prefab as a child of this gameObject
		var rrCarAIObject = Instantiate(carAIPrefab, transform.position, transform.rotation);
		AIController = rrCarAIObject.GetComponent<RRCarAIController>();
		AIController.transform.parent = Transform;
		AIController.RRInitializeCarAI(this);

		//Is the AI driving this car an advanced car?
		if (AIController as RRAdvancedCarAIController != null)
		{
			//We have to set our advanced vehicle reference in the traffic manager itself
			var advCarScript = GetComponent<RRAdvancedCar>();
			if (advCarScript != null)
			{
				//Save our appropriate advancedUnityCarScript reference to our traffic manager
				((RRAdvancedCarAIController)AIController).SetRRAdvancedCarScript(advCarScript);
			}
			else
			{
				PDLogger.LogWarning(this, "You've assigned an AdvancedUnityCarAI prefab to a car that isn't setup to be an RRAdvancedCar");
			}
		}

	}


	RRCar.Wheel2 SetupWheel(Transform wheelTransform, bool isFrontWheel, WheelCollider wCollider)
	{
		RRCar.Wheel2 Wheel2 = new RRCar.Wheel2();


		Wheel2.collider = wCollider;
		Wheel2.wheelGraphic = wheelTransform;
		if (isFrontWheel == true)
		{
			Wheel2.steerWheel = true;
		}
		else
		{
			Wheel2.driveWheel = true;
		}
		
		//no need to have wheel lgitned to colliders in online
		if(true==OnlineMultiplayerController.onlineModeOn)
		{
			Wheel2.collider.enabled = false;
		}

		return Wheel2;
	}


	IEnumerator SetupCenterOfMassNextFrame()
	{
		yield return new WaitForEndOfFrame();
		SetupCenterOfMass();
	}

	void SetupCenterOfMass()
	{
		var AIData = BradaNo.Tools.Manager<RROverseer>.Instance.AIData;
		if(isAnAdvancedCar == false)
		{
			Rigidbody.centerOfMass = AIData.TrafficCarCenterOfMass;
			Rigidbody.inertiaTensor = AIData.TrafficCarInertiaTensor;
			Rigidbody.inertiaTensorRotation = AIData.TrafficCarInertiaTensorRotation;
		}
		else
		{
			Rigidbody.centerOfMass = centerOfMass.localPosition;
			Rigidbody.ResetInertiaTensor();
		}
		
	}


	#region UpdateWheelGraphics


	private void UpdateWheelGraphics()
	{
		Vector3 velocityVector = Vector3.zero;
		bool velocityVectorDetermined = false;

		//We need to make sure all of our wheels spin whenever any of our vehicle wheels are in contact with the ground.
		//If not, we can keep the wheels spinning for a little while after contact with the ground.


		for (int i = 0; i < wheels.Length; i++)
		{

			var curWheel = wheels[i];
			
			if (velocityVectorDetermined==false)
			{
				velocityVector = Vector3.right * ForwardSpeed * spinModifier  * Time.deltaTime;
				velocityVectorDetermined = true;
			}

			if (amITouchingTheGround)
			{
				curWheel.wheelGraphic.Rotate(velocityVector);
			}
			else
			{
				curWheel.wheelGraphic.Rotate(lastWheelSpin);
			}
		}

		for (int i = 0; i < additionalWheels.Length; i++)
		{
			var curWheel = additionalWheels[i];
			if (amITouchingTheGround)
			{
				curWheel.Rotate(velocityVector);
			}
			else
			{
				curWheel.Rotate(lastWheelSpin);
			}
		}

		lastWheelSpin = velocityVector;
	}

	public void MultiplayerMakeWheelsSpin()
	{
		Vector3 velocityVector = Vector3.zero;
		bool velocityVectorDetermined = false;

		//We need to make sure all of our wheels spin whenever any of our vehicle wheels are in contact with the ground.
		//If not, we can keep the wheels spinning for a little while after contact with the ground.


		for (int i = 0; i < wheels.Length; i++)
		{

			var curWheel = wheels[i];
			
			if (velocityVectorDetermined==false)
			{
				velocityVector = Vector3.right * (float)OnlineRRTrafficManager.Instance.speedOfMultiplayerCars * spinModifier  * Time.deltaTime;
				velocityVectorDetermined = true;
			}

			if (amITouchingTheGround)
			{
				curWheel.wheelGraphic.Rotate(velocityVector);
			}
			else
			{
				curWheel.wheelGraphic.Rotate(lastWheelSpin);
			}
		}

		for (int i = 0; i < additionalWheels.Length; i++)
		{
			var curWheel = additionalWheels[i];
			if (amITouchingTheGround)
			{
				curWheel.Rotate(velocityVector);
			}
			else
			{
				curWheel.Rotate(lastWheelSpin);
			}
		}

		lastWheelSpin = velocityVector;
	}
	#endregion

    float ConvertMilesPerHourToMetersPerSecond(float value)
    {
        return value * 0.44704f;
    }

    float ConvertMetersPerSecondToMilesPerHour(float value)
    {
        return value * 2.2369363f;
    } 



	public void PutCarBackOnTrack(bool dealDamage)	//Our car fell through the world?  Let's have it fall back onto the ground gracefully.
    {
		//If this car has fallen down a large pothole, let's deal a little damage.
		if (dealDamage)
		{
			healthTracker.DamageDealtAttempt(10, null, null, null, false, false);
		}
		

        if(healthTracker.isAlive)
        {
		    Rigidbody.velocity = Vector3.zero;
		    Rigidbody.angularVelocity = Vector3.zero;

            Quaternion rotation;
		    transform.position = ChooseRespawnPosition(out rotation);
		    transform.rotation = rotation;
        }

		AIController.DetermineRoadNodesInFrontAndBehindCar(true);
	}



    #endregion


    private Vector3 ChooseRespawnPosition(out Quaternion rotation)
    {
		var trackNodes = BradaNo.Tools.Manager<RRSceneManager>.Instance.mainRoad.nodes;
		int closestNode = RRUtility.FindClosestRoadNode(transform.position, trackNodes, 0, trackNodes.Length - 1);
        rotation = Quaternion.LookRotation(trackNodes[closestNode].direction);


        return roadPosition.PrevNodePosition;
    }



	public RRCarAIController AIController { get; private set; }

    


	//Static Dictionary to prevent us from filling up memory with duplicate color changing materials per-car at runtime
	private static Dictionary<Material, Dictionary<Color, Material>> colorChangeMaterialInstances =
		new Dictionary<Material, Dictionary<Color, Material>>(20);











    [System.Serializable]
    public class Wheel2
    {
        public WheelCollider collider;
        public Transform wheelGraphic;
        public bool driveWheel;
        public bool steerWheel;
    }

    #region instance methods


    #endregion

    #region private parts
    private List<DamagePartState> damageMeshes = new List<DamagePartState>();
    private CarHealthTracker healthTracker;
    private CarMainColliderScript carMainColliderScript;
	private RRCar.Wheel2[] wheels;
	private float initAngularDrag;
    private int iteratorThresholdForCarFlippedCheck = 0;
    private int thresholdForCarFlippedCheck = 5;
    #endregion


	#region Show thisCarVelocity
	public Vector3 thisCarVelocity = Vector3.zero;
	#endregion


    #region Additional Gravity
    private bool limitMaxYVelocity = true;


	#endregion




	#region spinningWheelsCode
	//Wheel spin
	private Vector3 lastWheelSpin = Vector3.zero;
	private float spinModifier = 50;
	#endregion

	private int colliderCheckIterator;
	private bool spinMultiplayerWheels;


    private CarPartHealthTracker[] carPartHealthTrackers;
}
