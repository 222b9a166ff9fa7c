/*
 * Runs one flicked stone. A swipe that passes the angle and speed checks becomes a launch
 * velocity. While the stone is awake, each frame bends that velocity by a curl rate, adds wind,
 * bounces or sinks the stone at water height, and sinks it after timeToReset seconds or once it
 * passes z 40. While asleep, sideways drags slide it instead. Collisions go through one handler
 * that plays impact effects, reflects, damages or ends the stone, and the counts of boats hit and
 * sunk and the points are kept per stone for other scripts to read.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// In Start it passes itself to swipeInput.AddHandler and implements OnRequestStartDrag and both
/// OnSwiped overloads as the entry points for player input.
/// </summary>
public class NutScript : GameObjectScript , IInputHandlerScript{
	[System.Serializable]
	public enum StoneType
	{
		Default,
		WoodDestroyer,
		MetalDestroyer,
		Splitter3,
		Splitter5
	}

	/// <summary>
	/// Replaced in Start by the object name plus a counter shared by all stones, e.g. name "Stone"
	/// with counter 3 gives "Stone3".
	/// </summary>
	public string m_uniqueID = "Not Started!";
	public StoneType m_stoneType = StoneType.Default;

	public EffectsScript waterSplashEffect = new EffectsScript();
	public EffectsScript sinkEffect = new EffectsScript();
	public EffectsScript appearEffect = new EffectsScript();
	public EffectsScript trailEffect = new EffectsScript();

	public Object trailEffectPrefab;
	public Object flickEffectPrefab;

	/// <summary>
	/// When true the trail effect fires in Hit at launch, and when false it fires in Start; in both
	/// cases only if device options enable trails.
	/// </summary>
	public bool m_onlyStartTrailOnSwipe = true;
	
	/// <summary>
	/// Launch speed unless the swipe speed exceeds fastFlickSpeedThreshold, in which case
	/// fastFlickSpeed is used; an enabled speed map replaces both.
	/// </summary>
	public float slowFlickSpeed = 6.0f;
	public float slowFlickPitchD = 45.0f;
	public float fastFlickSpeed = 10.0f;
	public float fastFlickPitchD = 0.0f;

	/// <summary>
	/// A flick whose final speed, after the speed map, is below this is dropped without launching.
	/// </summary>
	public float minSpeedForFlick = 1.0f;

	//So a 7pt would be >750 or something
	public float fastFlickSpeedThreshold = 750.0f;

	public int damagePointsToOtherObjects = 10;
	/// <summary>
	/// Seconds of awake flight before the stone is sunk; the timer is zeroed whenever the rigidbody
	/// sleeps.
	/// </summary>
	public float timeToReset = 3.0f;
	/// <summary>
	/// Angle 0 is a swipeDir of (0,-1); (1,0) gives -90 degrees, which is beyond 70 and so is
	/// ignored as a flick.
	/// </summary>
	public float maxFlickAngleD = 70.0f;
	/// <summary>
	/// Drags work the other way round from flicks: they must be more than this from angle 0, so
	/// (1,0) at -90 degrees moves the stone and (0,-1) does not.
	/// </summary>
	public float maxDragAngleD = 30.0f;

	public bool enableDragToLeftAndRight = true;

	/// <summary>
	/// The solid flag vibrates only when this one is off, so a single contact never vibrates twice.
	/// </summary>
	public bool m_vibrateOnHittingAnything = false;
	public bool m_vibrateOnHittingSomethingSolid = true;

	/// <summary>
	/// SplitInto3 turns its two copies by plus and minus this; SplitInto5 uses double
	/// m_splitter5AngleD for its outer pair and the plain value for its inner pair.
	/// </summary>
	public float m_splitter3AngleD = 35.0f;
	public float m_splitter5AngleD = 18.0f;

	/// <summary>
	/// Added, scaled by the playing time delta, on every awake frame; Hit overwrites it from an
	/// AtmosphereControllerScript if one exists.
	/// </summary>
	public Vector3 windVelocity = new Vector3();
	
	/// <summary>
	/// Curl rate in degrees per second for a curved swipe; flickAngularTurnRateD is used instead
	/// when the curl comes from tilting the device.
	/// </summary>
	public float angularTurnRateD = 20.0f;	

	public float flickAngularTurnRateD = 25.0f;
	public float curveRotationSpeedD = 360.0f;
	public float curveFactorThreshold = 0.1f;
	/// <summary>
	/// A straight flick spins in proportion to its angle, e.g. -0.2 rad gives 0.2 * 2000 = 400
	/// degrees per second of yaw.
	/// </summary>
	public float m_nonCurveRotationSpeedD = 2000.0f;
	/// <summary>
	/// lastVelocity holds a unit direction, so with the default 2 each copy is handed speed 2,
	/// which its Start then multiplies by 4.
	/// </summary>
	public float m_splitStoneVelocityMultiplier = 2.0f;
	/// <summary>
	/// Water surface height: below it, a stone moving down calls OnHitWater, and splashes are drawn
	/// at this height.
	/// </summary>
	public float m_stoneSkipHeight = 0.1f;
	
	/// <summary>
	/// Compared with the distance from the touch point to the stone's projected screen point.
	/// </summary>
	public float maxDistanceFromStoneToAllowDrag = 70.0f;
	
	public float maxBlastRadius = 2.0f;
	public float blastForce = 1000.0f;
	public int blastDamagePointsToOtherObjects = 10;
	
	/// <summary>
	/// On a skim, vertical speed is reversed and scaled by this and horizontal speed by
	/// distanceRestitution, e.g. (0,-5,10) becomes (0,4,7).
	/// </summary>
	public float heightRestitution=0.8f;
	public float distanceRestitution=0.7f;
	
	public SinkCondition sinkCondition = new SinkCondition();
	public SpeedMap speedMap = new SpeedMap();
	public SwipeInputScript swipeInput = new SwipeInputScript();

	public float m_minTimeBetweenSplashEffect = 0.1f;
	/// <summary>
	/// Start sets this to 10 so that the first water contact always plays its splash.
	/// </summary>
	private float m_timeSinceLastPlayedSplashEffect = 0.0f;
	
	private float timeSinceHit = 0.0f;
	private Transform m_myTransform;

	/// <summary>
	/// Degrees per second that the velocity is turned each awake frame; GetHasCurl reports whether
	/// it is nonzero.
	/// </summary>
	private float currentCurveRateD = 0.0f;

	/// <summary>
	/// Holds the normalized ground swipe direction set at the flick, not a speed; the split methods
	/// scale it.
	/// </summary>
	public Vector3 lastVelocity;

	/// <summary>
	/// Static, so it totals sinkings across all stones.
	/// </summary>
	private static int m_numStonesSunk = 0;

	public float debugLastFlickSpeed = 0.0f;

	/// <summary>
	/// The split methods set both flags false on the copies they spawn.
	/// </summary>
	public bool m_canAwardStoneOnSinking = false;
	public bool m_canAwardStone = true;

	public int m_numHitsPerBoatHit = 1;

	private int m_numBoatsSunk = 0;
	private int m_totalPointsThisStone = 0;

	public class BoatSunkRecord
	{
		public ObjectType type;
		public string colour;
	}

	public class HitRecord
	{
		public ObjectType m_objectType;
		public string m_colour = "";
		public int m_pointsForHit;
		public bool m_wasSunk;
	}

	private ArrayList m_boatTypesSunk = new ArrayList();

	/// <summary>
	/// Counts boats both sunk and only hit; it is cleared in Start and by ResetHitHistory.
	/// </summary>
	private int m_numBoatsHit = 0;

	private int m_numTimesBounced = 0;

	/// <summary>
	/// Instance of trailEffectPrefab made at launch; Update keeps it on the stone and DestroyObject
	/// removes it.
	/// </summary>
	private GameObject m_trailObject = null;

	/// <summary>
	/// Only the immediately previous object is remembered, so hits A, B, A count A twice.
	/// </summary>
	private GameObject m_lastHitGameObject = null;

	private Vector3 m_startVelocity;

	/// <summary>
	/// Accelerometer reading at swipe time, used as the baseline for tilt curl.
	/// </summary>
	private Vector3 m_flickAcceleration=new Vector3();
	/// <summary>
	/// Sampled at the top of Update, before curl and wind change it; it drives the impact flash and
	/// GetLastVelocity.
	/// </summary>
	private Vector3 m_lastVel = new Vector3();

	public ArrayList m_hitList = new ArrayList();

	private static int s_uniqueID = 0;

	protected override void Start()
	{	
		m_myTransform = transform;
		base.Start();
		
		waterSplashEffect.SetOwner(gameObject);
		sinkEffect.SetOwner(gameObject);
		trailEffect.SetOwner(gameObject);
		appearEffect.SetOwner(gameObject);

		if (DeviceManagerScript.GetInstance().GetOptions().useStoneAppear)
		{
			appearEffect.FireEffects(transform.position);
		}

		if (DeviceManagerScript.GetInstance().GetOptions().useStoneTrails)
		{
			if (!m_onlyStartTrailOnSwipe)
			{
				trailEffect.FireEffects(m_myTransform.position);
			}
		}
		else
		{
			Transform trailTransform = m_myTransform.FindChild("Trail");
			
			if (trailTransform != null)
			{
				Destroy(trailTransform.gameObject);
			}
		}

		SetType("nut");

		swipeInput.Start();

		m_uniqueID = gameObject.name + s_uniqueID;
		s_uniqueID++;

		//If we have no velocity, then double check that if we're not asleep - sleep us
		if (rigidbody.velocity.magnitude == 0)
		{
			rigidbody.Sleep();
		}
		else
		{
			rigidbody.WakeUp();
			// A velocity set by SetStartVelocity before Start, as the split methods do, is
			// relaunched at four times that value.
			rigidbody.velocity = m_startVelocity*4.0f;
		}

		m_timeSinceLastPlayedSplashEffect = 10.0f;

		m_numBoatsHit = 0;

		swipeInput.AddHandler(this);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		trailEffect.StopWithLifetime(5.0f);
	}

	public bool GetHasCurl()
	{
		return currentCurveRateD != 0.0f;
	}

	public void ResetSwipeInput()
	{
		swipeInput.Reset();
	}
	
	/// <summary>
	/// A sleeping stone only handles sideways drags; an awake one applies tilt curl, the water
	/// check, the curve, wind and the timeout, in that order.
	/// </summary>
	protected override void Update()
	{
		//Save our velocity here
		m_lastVel = rigidbody.velocity;

		if (m_trailObject!=null)
		{		
			m_trailObject.transform.position = m_myTransform.position;
		}

		trailEffect.Update();

		swipeInput.Update();

		m_timeSinceLastPlayedSplashEffect += LevelControllerScript.GetPlayingTimeDelta();

		if (rigidbody.IsSleeping())
		{
			timeSinceHit = 0.0f;

			if (enableDragToLeftAndRight)
			{
				DragToLeftAndRight();
			}
		}
		else
		{
			//Determine curve rate

			if (currentCurveRateD == 0.0f)
			{
				//Try curving from accelerometer
				float accelerometerCurveDir = -(Input.acceleration.y - m_flickAcceleration.y);

				// Tilt is measured against the reading taken at the flick, e.g. y -0.5 then -0.8
				// gives 0.3, so positive curl; once a curl is set it is not re-evaluated here.
				if (accelerometerCurveDir > 0.2f)
				{
					currentCurveRateD = flickAngularTurnRateD;
				}
				else if (accelerometerCurveDir < -0.2f)
				{
					currentCurveRateD = -flickAngularTurnRateD;
				}
			}

			//Check for water sinking
			if (m_myTransform.position.y <= m_stoneSkipHeight)
			{
				// After a bounce the y velocity is positive, so a stone still below skip height is
				// not processed again the next frame.
				if (rigidbody.velocity.y < 0.0f)
				{
					OnHitWater();
				}
			}
			
			//Apply 'curve' to the stone!
			Vector3 velocity = rigidbody.velocity;

			// For example, 20 degrees per second over a 0.02 s frame gives 0.4 degrees, about
			// 0.00698 rad.
			float angleRad = currentCurveRateD * LevelControllerScript.GetPlayingTimeDelta() * Mathf.Deg2Rad;

			velocity = MathsScript.Vector3Rotate(velocity, 0.0f, angleRad);

			rigidbody.velocity = velocity;
			
			//Lets apply some wind to the stone...
			rigidbody.velocity += windVelocity * LevelControllerScript.GetPlayingTimeDelta();

			timeSinceHit += LevelControllerScript.GetPlayingTimeDelta();

			if (timeSinceHit > timeToReset || m_myTransform.position.z > 40.0f)
			{
				SinkStone();
			}
		}
	}
	
	private void Reset()
	{
		timeSinceHit = 0.0f;
		m_myTransform.position = GetStartPosition();
		m_myTransform.rotation = GetStartOrientation();
		rigidbody.velocity = new Vector3();
		rigidbody.Sleep();
	}
	
	/// <summary>
	/// Descent angle below horizontal: (0,-3,10) gives about 16.7 degrees, and the stone bounces
	/// only if that is at most skimAngleD and the horizontal speed of 10 is at least
	/// speedThreshold.
	/// </summary>
	private bool GetShouldRockBounce()
	{
		float flatVelocity = (new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z)).magnitude;
		
		float heightVelocity = rigidbody.velocity.y;
		float angle = Mathf.Atan2(-heightVelocity,flatVelocity) * Mathf.Rad2Deg;
		
		if (angle > sinkCondition.skimAngleD)
		{
			return false;
		}
		
		if (flatVelocity < sinkCondition.speedThreshold)
		{
			return false;
		}
		
		return true;
	}

	public int GetNumTimesBouncedOffObject()
	{
		return m_numTimesBounced;
	}

	/// <summary>
	/// The splash still plays when the stone sinks, but at most once per
	/// m_minTimeBetweenSplashEffect.
	/// </summary>
	private void OnHitWater()
	{			
		if (GetShouldRockBounce())
		{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x * distanceRestitution, -rigidbody.velocity.y * heightRestitution, rigidbody.velocity.z * distanceRestitution);
		}
		else
		{
			//Sink the stone
			SinkStone();
		}

		//Play the splash effect...
		if (m_timeSinceLastPlayedSplashEffect > m_minTimeBetweenSplashEffect)
		{
			m_timeSinceLastPlayedSplashEffect = 0.0f;				    			
			waterSplashEffect.FireEffects(new Vector3(m_myTransform.position.x, m_stoneSkipHeight, m_myTransform.position.z));
		}
	}
	
	/// <summary>
	/// Acts only on a sleeping rigidbody, so a second call during flight is ignored; yawSpeedD is
	/// degrees per second about world y.
	/// </summary>
	public void Hit(Vector3 velocity, float yawSpeedD)
	{	
		if (rigidbody.IsSleeping())
		{
			AtmosphereControllerScript atm = FindObjectOfType(typeof(AtmosphereControllerScript)) as AtmosphereControllerScript;
			
			if (atm != null)
			{
				windVelocity = atm.GetWindVelocity();
			}

			rigidbody.WakeUp();		
			rigidbody.velocity = velocity;		
			rigidbody.angularVelocity = new Vector3(0.0f,1.0f,0.0f) * yawSpeedD * Mathf.Deg2Rad;

			//Notify level controller
			GetLevelController().OnNutFlicked(this);

			if (m_onlyStartTrailOnSwipe)
			{
				DeviceManagerScript.DeviceOptions options = DeviceManagerScript.GetInstance().GetOptions();
				if (options.useStoneTrails)
				{
					trailEffect.FireEffects(m_myTransform.position);

					ParticleSystem pSystem = trailEffect.GetParticleSystem();
					if (pSystem!=null)
					{
						//Can we turn off a particle thinger for performance
						float emitRate = pSystem.emissionRate * (options.numTrailParticlesPercentage/100.0f);
						pSystem.emissionRate = emitRate;
					}					
				}
			}

			if (trailEffectPrefab!=null)
			{
				m_trailObject = Instantiate(trailEffectPrefab) as GameObject;
			}			
		}
	}
	
	/// <summary>
	/// Projects the last-frame and end drag screen points onto the plane through the stone facing
	/// the camera and moves the stone by the horizontal difference, keeping its height.
	/// </summary>
	public void DragToLeftAndRight()
	{
		//Handle drag left/right
		if (swipeInput.GetIsBeingDragged())
		{
			Vector3 startDragPosition = swipeInput.GetLastFrameDragPosition();
			Vector3 endDragPosition = swipeInput.GetEndDragPosition();
			
			Vector3 swipeDir = swipeInput.GetSwipeDirection();
			float flickAngleRadians = -(Mathf.Atan2(swipeDir.y, swipeDir.x) + Mathf.PI * 0.5f);

			//Determine if its within angle range on the x
			if (flickAngleRadians * Mathf.Rad2Deg < -maxDragAngleD || flickAngleRadians * Mathf.Rad2Deg > maxDragAngleD)
			{
				//Its within range!			
				Vector3 stonePosition = m_myTransform.position;
				Vector3 cameraPosition = Camera.main.transform.position;
				Vector3 cameraForward = Camera.main.transform.forward;
				
				// Depth along the camera's forward axis, so both screen points land at the stone's
				// distance.
				float dist = Vector3.Dot(stonePosition - cameraPosition, cameraForward);

				Vector3 startDrag = Camera.main.ScreenToWorldPoint(new Vector3(startDragPosition.x, startDragPosition.y, dist));
				Vector3 endDrag = Camera.main.ScreenToWorldPoint(new Vector3(endDragPosition.x, endDragPosition.y, dist));
				
				Vector3 move = endDrag - startDrag;
				move.y = 0.0f;
				
				m_myTransform.position += move;
				
				//Sleep once you move left/right
				rigidbody.Sleep();
			}
		}
	}
	
	//Called when the user starts a drag, return true to drag, false to ignore
	public bool OnRequestStartDrag(float x, float y)
	{
		if (GetLevelController().GetIsPaused())
		{
			return false;
		}
		
		Vector3 stonePos = Camera.mainCamera.WorldToScreenPoint(m_myTransform.position);
		Vector3 dragPos = new Vector3(x,y,0);
		
		if (Vector3.Distance(stonePos, dragPos) > maxDistanceFromStoneToAllowDrag)
		{
			return false;
		}

		return true;
	}
	
	//Called when the user swipes away
	public void OnSwiped(SwipeInputScript.SwipeDirection swipeDirection, float swipeAngle)
	{
		if (GetLevelController().GetIsPaused())
		{
			return;
		}
	}	

	//Called when the user swipes away
	public void OnSwiped(SwipeInputScript.SwipeInfo swipeInfo)
	{
		if (GetLevelController().GetIsPaused())
		{
			// Discards the swipe while paused so it cannot be replayed later.
			swipeInput.Reset();
			return;
		}
				
		float flickAngleRadians = -(Mathf.Atan2(swipeInfo.swipeDir.y, swipeInfo.swipeDir.x) + Mathf.PI * 0.5f);
		
		// Captured before the angle check, so rejected swipes also reset the tilt baseline.
		m_flickAcceleration = Input.acceleration;		

		float swipeDist = swipeInfo.swipeVector.magnitude;
		float swipeTime = swipeInfo.swipeTime;

		// Flooring the time means a 50-unit swipe over 0.02 s counts as 500 per second, not 2500.
		if (swipeTime < 0.1f)
		{
			swipeTime = 0.1f;
		}

		float swipeSpeed = swipeDist / swipeTime;

		//Determine if its within angle range on the x
		if (flickAngleRadians * Mathf.Rad2Deg < -maxFlickAngleD || flickAngleRadians * Mathf.Rad2Deg > maxFlickAngleD)
		{
			//Ignore flick
			return;
		}

		float spinRate = -flickAngleRadians * m_nonCurveRotationSpeedD;
		
		if (swipeInfo.swipeCurveFactor > curveFactorThreshold)
		{
			currentCurveRateD = angularTurnRateD;
			spinRate = curveRotationSpeedD;
		}
		else if (swipeInfo.swipeCurveFactor < -curveFactorThreshold)
		{
			currentCurveRateD = -angularTurnRateD;
			spinRate = -curveRotationSpeedD;
		}
		else
		{
			// A straight swipe clears curl, so tilt may add curl later in flight.
			currentCurveRateD = 0.0f;
		}
	
		debugLastFlickSpeed = swipeSpeed;
				
		Vector3 swipeDir = swipeInfo.swipeVector3DGround.normalized;
		float speedToUse = slowFlickSpeed;
		
		if (swipeSpeed > fastFlickSpeedThreshold)
		{
			speedToUse = fastFlickSpeed;
		}
		
		if (speedMap.enableSpeedMap)
		{
			if (swipeSpeed < speedMap.inputMinSpeed)
			{
				speedToUse = speedMap.outputMinSpeed;
			}
			else if (swipeSpeed > speedMap.inputMaxSpeed)
			{
				speedToUse = speedMap.outputMaxSpeed;
			}
			else
			{
				//Go fun power curve :) 
				float lerpToUse = (swipeSpeed - speedMap.inputMinSpeed)/(speedMap.inputMaxSpeed - speedMap.inputMinSpeed);
				
				lerpToUse *= lerpToUse;

				speedToUse = (speedMap.outputMinSpeed) + (speedMap.outputMaxSpeed - speedMap.outputMinSpeed) * (lerpToUse);						
			}
		}

		if (speedToUse < minSpeedForFlick)
		{
			return;
		}
		
		if (flickEffectPrefab!=null)
		{
			Instantiate(flickEffectPrefab);
		}

		lastVelocity = swipeDir;
		Hit(swipeDir*speedToUse, spinRate);
	}

	public Vector3 GetLastVelocity()
	{
		return m_lastVel;
	}
	
	/// <summary>
	/// Keeps the vertical speed but zeroes the horizontal, fires the sink effect at y 0, then ends
	/// the stone through DestroyObject.
	/// </summary>
	public void SinkStone()
	{
		rigidbody.velocity = new Vector3(0.0f, rigidbody.velocity.y, 0.0f);
		
		//Sink effect
		sinkEffect.FireEffects(new Vector3(m_myTransform.position.x, 0.0f, m_myTransform.position.z));

		//Record stat !!!
		m_numStonesSunk++;

		DestroyObject();
	}
	
	/// <summary>
	/// Reverses only z and counts the reflection.
	/// </summary>
	public void FlipStoneDirection()
	{
		Vector3 vel = rigidbody.velocity;
		
		vel.z = -vel.z;
		
		rigidbody.velocity = vel;

		m_numTimesBounced++;
	}

	public override void DestroyObject()
	{
		// Returns before notifying the level controller if the object is already reported
		// destroyed.
		if (GetIsDestroyed())
		{
			return;
		}

		GetLevelController().OnStoneDestroyed(gameObject);

		if (m_trailObject!=null)
		{
			Destroy(m_trailObject);
			m_trailObject = null;
		}

		base.DestroyObject();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		OnCollidedWithGameObject(other.gameObject);
	}

	private void OnCollisionEnter(Collision collision)
	{
		GameObject gameObject = collision.gameObject;
		OnCollidedWithGameObject(gameObject);
	}

	private void OnCollidedWithGameObject(GameObject otherGameObject)
	{
		GameObjectScript obj = otherGameObject.GetComponent<GameObjectScript>();		

		//Ignore colliding with the same object twice, it causes scoring mistakes!

		if (m_lastHitGameObject == otherGameObject)
		{
			return;
		}

		if (obj != null)
		{
			//Add a red flash 
			bool shouldAddFlash = m_lastVel.z < 0.0f;
			obj.PlayImpactEffect(shouldAddFlash);
		}
		
		//Cannot be destroyed by us!
		if (obj != null && obj.m_destroyedBy!=null && obj.m_destroyedBy != gameObject)
		{
			return;
		}
		
		if (m_vibrateOnHittingAnything == true)
		{			
			Handheld.Vibrate();
		}	

		if (obj != null && obj.m_reflectStones)
		{
			FlipStoneDirection();
		}				
		
		// A collider with no GameObjectScript always ends the stone; a scripted one does so only
		// if it destroys stones and is active this wave.
		if (!obj || (obj.GetDestroysNut() && obj.GetIsActiveThisWave()))
		{		
			if (obj)
			{
				if (m_vibrateOnHittingSomethingSolid && !m_vibrateOnHittingAnything)
				{
					Handheld.Vibrate();
				}

				obj.ReduceHealth(damagePointsToOtherObjects);
			}
			
			if (obj != null && obj.m_reflectsStonesFromBackInsteadOfDestroyingStone)
			{
				// The velocity read here already includes any flip made above for m_reflectStones.
				if (rigidbody.velocity.z > 0.0f)
				{
					FlipStoneDirection();
				}
				else
				{
					DestroyObject();
				}
			}
			else
			{	
				DestroyObject();
			}
		}

		m_lastHitGameObject = otherGameObject;
	}
	
	public GameObject GetLastHitObject()
	{
		return m_lastHitGameObject;
	}

	public ArrayList GetAllBoatTypesSunk()
	{
		return m_boatTypesSunk;
	}

	public void AddPoints(int score)
	{
		m_totalPointsThisStone += score;
	}

	public int GetPointsThisStone()
	{
		return m_totalPointsThisStone;
	}

	public void OnHitAndSunkBoat(BoatScript boat)
	{
		BoatSunkRecord rec = new BoatSunkRecord();
		rec.type = boat.m_objectType;
		rec.colour = boat.m_colourName;

		m_boatTypesSunk.Add(rec);

		m_numBoatsSunk++;

		m_numBoatsHit++;

		// Money boats are recorded and counted here but left out of the global stats.
		if (boat.m_objectType != ObjectType.MoneyBoat)
		{
			StatsManager.GetInstance().IncrementStat(StatId.TotalNumBoatsSunk,1);
			StatsManager.GetInstance().IncrementStat(StatId.TotalNumBoatsSunkEver,1);

			if (GetHasCurl())
			{
				StatsManager.GetInstance().IncrementStat(StatId.TotalNumBoatsSunkWithCurl,1);
			}
		}
	}

	public void OnHitBoatButNotSunk()
	{
		m_numBoatsHit++;

		if (m_vibrateOnHittingSomethingSolid && !m_vibrateOnHittingAnything)
		{
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// Must run before the stone's Start, which multiplies this velocity by 4.
	/// </summary>
	public void SetStartVelocity(Vector3 startVelocity)
	{
		rigidbody.velocity = startVelocity;
		m_startVelocity = startVelocity;
	}

	/// <summary>
	/// This stone carries on as the middle one; the two copies start 0.5 to either side and 0.1
	/// higher, turned by minus and plus m_splitter3AngleD, and each is reported to the level
	/// controller.
	/// </summary>
	public void SplitInto3(Object prefab)
	{
		m_stoneType = StoneType.Default;

		Vector3[] positionOffsets = new Vector3[2];
		positionOffsets[0] = new Vector3(-0.5f, 0.1f, 0.0f);
		positionOffsets[1] = new Vector3(0.5f, 0.1f, 0.0f);

		float[] deviationAngles = new float[2];
		deviationAngles[0] = -m_splitter3AngleD;
		deviationAngles[1] = m_splitter3AngleD;


		//2 only since there's already a 'copy' here we can reuse
		for (int i = 0; i < 2; i++)
		{
			GameObject newGameObject = Instantiate(prefab) as GameObject;
			NutScript newScript = newGameObject.GetComponent<NutScript>();
			
			newGameObject.transform.position = m_myTransform.position + positionOffsets[i];
			
			Vector3 newVel = lastVelocity * m_splitStoneVelocityMultiplier;
			newVel = MathsScript.Vector3Rotate(newVel, 0, Mathf.Deg2Rad*deviationAngles[i]);
			newScript.m_stoneType = StoneType.Default;
			newScript.SetStartVelocity(newVel);

			newScript.m_canAwardStoneOnSinking = false;
			newScript.m_canAwardStone = false;

			GetLevelController().OnStoneAddedToSceneButNotByPlayer();
						
		}
	}

	/// <summary>
	/// The outer copies sit at x plus or minus 0.5 turned by plus or minus 36 degrees by default,
	/// and the inner ones at x plus or minus 0.25, 0.25 forward, turned by plus or minus 18
	/// degrees.
	/// </summary>
	public void SplitInto5(Object prefab)
	{
		m_stoneType = StoneType.Default;

		Vector3[] positionOffsets = new Vector3[4];
		positionOffsets[0] = new Vector3(-0.5f, 0.1f, 0.0f);
		positionOffsets[1] = new Vector3(0.5f, 0.1f, 0.0f);
		positionOffsets[2] = new Vector3(-0.25f, 0.1f, 0.25f);
		positionOffsets[3] = new Vector3(0.25f, 0.1f, 0.25f);

		float[] deviationAngles = new float[4];
		deviationAngles[0] = -m_splitter5AngleD * 2.0f;
		deviationAngles[1] = m_splitter5AngleD * 2.0f;
		deviationAngles[2] = -m_splitter5AngleD;
		deviationAngles[3] = m_splitter5AngleD;
		
		
		//4 only since there's already a 'copy' here we can reuse
		for (int i = 0; i < 4; i++)
		{
			GameObject newGameObject = Instantiate(prefab) as GameObject;
			NutScript newScript = newGameObject.GetComponent<NutScript>();
			
			newGameObject.transform.position = m_myTransform.position + positionOffsets[i];
			
			Vector3 newVel = lastVelocity * m_splitStoneVelocityMultiplier;
			newVel = MathsScript.Vector3Rotate(newVel, 0, Mathf.Deg2Rad*deviationAngles[i]);
			
			newScript.m_stoneType = StoneType.Default;
			newScript.SetStartVelocity(newVel);

			newScript.m_canAwardStoneOnSinking = false;
			newScript.m_canAwardStone = false;

			GetLevelController().OnStoneAddedToSceneButNotByPlayer();					
		}
	}

	public int GetNumBoatsSunk()
	{
		return m_numBoatsSunk;
	}

	public int GetNumBoatsHit()
	{
		return m_numBoatsHit;
	}

	/// <summary>
	/// Clears only the boats-hit count; the sunk count and the sunk records are kept.
	/// </summary>
	public void ResetHitHistory()
	{
		m_numBoatsHit = 0;
	}
}
