using UnityEngine;


/// <summary>
/// Dragonfly that flies a random chain of hover points, hovering at each for its own timer, then
/// flies to a mirrored point and expires.
/// </summary>
public class IncidentalDragonflyScript : IncidentalBaseScript
{
	public float m_acceleration = 5.0f;
	public float m_speedMin = 3.0f;
	public float m_speedMax = 5.0f;
	public int m_numPointsOnPathMin;
	public int m_numPointsOnPathMax = 4;
	public float m_pointSearchRadiusMin = 4.0f;
	public float m_pointSearchRadiusMax = 8.0f;
	public float m_minFlightHeight = 0.5f;
	public float m_maxFlightHeight = 1.5f;
	public float m_timeAtEachPointMin;
	public float m_timeAtEachPointMax = 2.0f;
	public float m_turningSpeed = 270;
	public float m_pointProximityToHover = 0.5f;

	private float m_maxSpeed;
	private float m_currentSpeed;
	private struct PointData
	{
		public Vector3 position;
		public CountdownTimer timer;
	}
	private PointData[] m_targetPositions;
	private int m_currentTarget;
	private bool m_comeToStop;
	

	protected override void Start()
	{
		base.Start();

		m_maxSpeed = Random.Range(m_speedMin, m_speedMax);
		m_currentSpeed = 0.0f;
		
		m_comeToStop = false;

		// Integer Random.Range excludes the maximum, so with defaults this yields 0 to 3 wander
		// points.
		int numPoints = Random.Range(m_numPointsOnPathMin, m_numPointsOnPathMax);
		// One extra slot holds the final exit point.
		m_targetPositions = new PointData[numPoints + 1];
		m_currentTarget = 0;
		Vector3 startPosition = transform.position;
		startPosition.x = 0;	//sorta hack to make sure wander positions are valid - assuming the camera always faces the +z direction.  proper solution would be more involved.
		for(int i = 0; i < numPoints; i++)
		{
			//pick random valid wander point
			float rotY = Random.Range(0.0f, 2.0f * Mathf.PI);
			float maxPolarAngleD = 5.0f;
			float maxPolarAngle = maxPolarAngleD * Mathf.Deg2Rad;
			float rotX = Random.Range(-maxPolarAngle, maxPolarAngle);
			Vector3 startDir = Vector3.forward;
			Vector3 targetDir = MathsScript.Vector3Rotate(startDir, rotX, rotY);

			float pointDistance = Random.Range(m_pointSearchRadiusMin, m_pointSearchRadiusMax);
			// Points accumulate from the previous one, so the path wanders rather than circling
			// the spawn.
			startPosition += targetDir * pointDistance;

			//clamp.
			startPosition.y = Mathf.Clamp(startPosition.y, m_minFlightHeight, m_maxFlightHeight);

			//link into position list.
			m_targetPositions[i].position = startPosition;

			//set turn time.
			m_targetPositions[i].timer = new CountdownTimer();
			m_targetPositions[i].timer.Init(Random.Range(m_timeAtEachPointMin, m_timeAtEachPointMax));
		}

		//do final move to outside the world
		Vector3 outsidePosition = Vector3.Reflect(transform.position, Vector3.left);
		m_targetPositions[numPoints].position = outsidePosition;
		m_targetPositions[numPoints].timer = new CountdownTimer();
		m_targetPositions[numPoints].timer.Init(Random.Range(m_timeAtEachPointMin, m_timeAtEachPointMax));


		//wings flapping
		if(animation != null)
		{
			animation.Play(animation.clip.name);
		}
	}

	protected override void Update()
	{
		base.Update();

		if(IsExpired())
		{
			return;
		}

		//turn to face target position - unless close to it, in which case hover at the point until its timer runs out
		Vector3 targetPosition = m_targetPositions[m_currentTarget].position;
		// Once close, m_comeToStop latches so drifting past the point while braking does not
		// restart the approach.
		if(m_comeToStop || MathsScript.IsClose(targetPosition, transform.position, m_pointProximityToHover))
		{
			m_comeToStop = true;
			if(m_targetPositions[m_currentTarget].timer.Run())
			{
				int newTarget = m_currentTarget + 1;

				// The last entry is the exit point, so finishing its timer ends the dragonfly.
				if(newTarget >= m_targetPositions.Length)
				{
					//time to split
					Expire();
					return;
				}

				m_currentTarget = newTarget;
				m_comeToStop = false;
			}
		}
		else
		{
			Vector3 delta = targetPosition - transform.position;
			Quaternion newRot = Quaternion.LookRotation(delta.normalized, Vector3.up);
			float stepRotation = m_turningSpeed * Time.deltaTime;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, newRot, stepRotation);
		}
		
		//accelerate towards waypoint position
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		//flight is the same forwards or backwards.  only rotation is different
		m_currentSpeed += m_acceleration * Time.deltaTime * (m_comeToStop ? -1.0f : 1.0f);
		m_currentSpeed = Mathf.Clamp(m_currentSpeed, 0.0f, m_maxSpeed);

		Vector3 step = transform.forward * m_currentSpeed * Time.deltaTime;
		transform.position += step;
	}
}
