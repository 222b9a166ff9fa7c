/*
 * Flies a bird through a scripted sequence: it swoops in toward a point just above a waypoint
 * marker, drops onto the waypoint, sits, turns to face the main camera, then climbs away to an
 * exit marker and expires. Start must run before Update, because it sets the speed cap, the
 * waypoint, target and exit positions and the horizontal distances that Update uses to scale the
 * swoop heights. Update moves the bird through the FlightState values strictly in declaration
 * order, one state per branch.
 */
using UnityEngine;


public class IncidentalBirdScript : IncidentalBaseScript
{
	public float m_acceleration = 5.0f;
	public float m_speedMin = 3.0f;
	public float m_speedMax = 5.0f;
	public float m_landingSpeed = 0.1f;
	public float m_turningSpeed = 270;
	public float m_heightToDescend = 0.35f;
	public float m_sittingTime = 2.0f;
	public float m_timeAfterTurning = 2.0f;

	public float m_swoopAmplitudeMin = 1.0f;
	public float m_swoopAmplitudeMax = 3.0f;

	private float m_maxSpeed;
	private float m_currentSpeed;
	private Vector3 m_waypointPosition;
	private Vector3 m_targetPosition;
	private Vector3 m_exitPosition;
	private enum FlightState
	{
		OnApproach,
		Landing,
		Sat,
		Turning,
		FlyingAway
	}
	private FlightState m_state;
	private float m_distToTargetPos;
	private float m_distToExitPos;

	private float m_swoopAmplitude;
	private CountdownTimer m_sitTimer = new CountdownTimer();
	private CountdownTimer m_afterTurnTimer = new CountdownTimer();


	protected override void Start()
	{
		base.Start();

		// Chosen once per bird, so each bird keeps its own top speed for both the approach and the
		// exit.
		m_maxSpeed = Random.Range(m_speedMin, m_speedMax);
		m_currentSpeed = 0.0f;
		
		m_state = FlightState.OnApproach;

		IncidentalManagerScript incidentalManager = GameObject.Find("IncidentalManager").GetComponent<IncidentalManagerScript>();
		m_waypointPosition = incidentalManager.GetMarkerPosition(IncidentalType.BirdWaypoint);
		m_targetPosition = m_waypointPosition;
		// The approach aims at a point raised above the waypoint, and Landing then closes the
		// remaining gap down to the waypoint itself.
		m_targetPosition.y += m_heightToDescend;
		m_exitPosition = incidentalManager.GetMarkerPosition(IncidentalType.Bird);

		// These horizontal distances are the denominators used to turn the current distance into a
		// 0 to 1 completion value for the swoop curves.
		m_distToTargetPos = MathsScript.DistanceXZ(transform.position, m_targetPosition);
		m_distToExitPos = MathsScript.DistanceXZ(m_waypointPosition, m_exitPosition);

		m_swoopAmplitude = Random.Range(m_swoopAmplitudeMin, m_swoopAmplitudeMax);
	}

	protected override void Update()
	{
		base.Update();

		// Once expired, the bird does no more movement or state changes.
		if(IsExpired())
		{
			return;
		}

		switch(m_state)
		{
		case FlightState.OnApproach:
			//rotate to face target position
			Vector3 deltaPos = m_targetPosition - transform.position;
			Quaternion newRot = Quaternion.LookRotation(deltaPos.normalized, Vector3.up);
			float approachStepRotation = m_turningSpeed * Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, newRot, approachStepRotation);
			
			//approach waypoint at a decelerating rate
			float decelDist = Mathf.Pow(m_currentSpeed, 2.0f) / (2.0f * m_acceleration);
			bool beyondDecelerationDist = MathsScript.DistanceXZ(transform.position, m_targetPosition) > decelDist;
			m_currentSpeed += m_acceleration * Time.deltaTime * (beyondDecelerationDist ? 1.0f : -1.0f);
			// The lower bound of m_landingSpeed keeps the bird moving, so it still reaches the
			// target.
			m_currentSpeed = Mathf.Clamp(m_currentSpeed, m_landingSpeed, m_maxSpeed);

			//lower on the approach
			Vector3 stepApproach = transform.forward * m_currentSpeed * Time.deltaTime;
			Vector3 newPos = transform.position + stepApproach;

			float distFromTargetPos = MathsScript.DistanceXZ(transform.position, m_targetPosition);
			float completion = distFromTargetPos / m_distToTargetPos;	//equals 1 at start, 0 at target pos
			float normCompletion = completion * Mathf.PI;	//stretch 0-1 range to 0-PI
			// The dip is largest halfway. With an amplitude of 2 and completion 0.5, sin(PI/2)
			// gives a height 2 below the target, while the start and end stay at target height.
			float relHeight = Mathf.Sin(normCompletion) * m_swoopAmplitude;	//output 0-1-0 values over input PI-0
			float posY = m_targetPosition.y - relHeight;
			newPos.y = posY;

			transform.position = newPos;
			const float landedDist = 0.1f;
			if(MathsScript.IsClose(m_targetPosition, transform.position, landedDist))
			{
				//we have arrived!
				m_state = FlightState.Landing;
			}
			break;
		case FlightState.Landing:
			// The step uses the speed from before this frame's change, and the speed is then
			// clamped to m_landingSpeed, which slows the final descent.
			Vector3 finalizeStep = (m_waypointPosition - transform.position).normalized * m_currentSpeed * Time.deltaTime;

			m_currentSpeed += m_acceleration * Time.deltaTime;
			m_currentSpeed = Mathf.Clamp(m_currentSpeed, 0.0f, m_landingSpeed);

			transform.position += finalizeStep;

			const float landProximity = 0.02f;
			if(MathsScript.IsClose(transform.position, m_waypointPosition, landProximity))
			{
				// Snapping removes the leftover offset of up to 0.02, so the sit, turn and exit
				// all start exactly from the waypoint.
				transform.position = m_waypointPosition;

				m_sitTimer.Init(m_sittingTime);
				m_state = FlightState.Sat;
			}
			break;
		case FlightState.Sat:
			if(m_sitTimer.Run())
			{
				m_state = FlightState.Turning;

				m_afterTurnTimer.Init(m_timeAfterTurning);
			}
			break;
		case FlightState.Turning:
			//turn around to face camera
			Vector3 turnDelta = Camera.main.transform.position - m_waypointPosition;
			Quaternion turnRot = Quaternion.LookRotation(turnDelta, Vector3.up);
			float turnAngle = m_turningSpeed * Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, turnRot, turnAngle);

			// The after-turn timer only counts down while the bird is within 5 degrees of facing
			// the camera.
			if(Quaternion.Angle(transform.rotation, turnRot) < 5.0f)
			{
				if(m_afterTurnTimer.Run())
				{
					//waited long enough after turning
					m_state = FlightState.FlyingAway;
				}
			}
			break;
		case FlightState.FlyingAway:
			//after turn is complete, rotate to target exit
			Vector3 deltaExitPos = m_exitPosition - transform.position;
			Quaternion newExitRot = Quaternion.LookRotation(deltaExitPos.normalized, Vector3.up);
			float exitStepRotation = m_turningSpeed * Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, newExitRot, exitStepRotation);
			
			//accelerate for exit
			m_currentSpeed += m_acceleration * Time.deltaTime;
			m_currentSpeed = Mathf.Clamp(m_currentSpeed, 0.0f, m_maxSpeed);
			Vector3 stepExit = transform.forward * m_currentSpeed * Time.deltaTime;
			Vector3 newExitPos = transform.position + stepExit;
			
			float distFromExitPos = MathsScript.DistanceXZ(transform.position, m_exitPosition);
			float flyCompletion = 1.0f - distFromExitPos / m_distToExitPos;	//equals 0 at waypoint, 1 at exit pos
			// Squaring gives a gentle climb that steepens later. Halfway there, the bird has risen
			// 0.25 times the amplitude.
			float relExitHeight = Mathf.Pow(flyCompletion, 2.0f) * m_swoopAmplitude;
			float exitPosY = m_waypointPosition.y + relExitHeight;
			newExitPos.y = exitPosY;
			
			transform.position = newExitPos;

			const float exitProximity = 0.25f;
			// Only horizontal distance is checked, because the height follows the curve rather
			// than the exit marker's y.
			if(MathsScript.IsCloseXZ(m_exitPosition, transform.position, exitProximity))
			{
				//we're gone now
				Expire();
			}
			break;
		default:
			break;
		}
	}
}
