/*
 * Moves a fountain column between a raised and a lowered position on a per-wave timetable, lifting
 * boats and deflecting nuts that touch it. Update picks the WaveSettings entry for the active wave
 * and decides whether the column wants to be up; UpdatePosition then drives a four-state machine
 * toward that goal. OnTriggerStay queues overlapping boats in boatList, the next UpdatePosition
 * raises them and then clears the queue, so only boats seen since the previous update are lifted.
 */
using UnityEngine;
using System.Collections;

public class FountainScript : GameObjectScript
{
	private enum State
	{
		Down,
		MovingUp,
		Up,
		MovingDown,
	}

	public WaveSettings [] m_waveSettings;
	/// <summary>
	/// Starts as Up, which matches the raised position Start assigns as the current position.
	/// </summary>
	private State m_state = State.Up;
	
	private float m_timeInCurrentWave;
	private int m_currentWave;
	private bool m_wantsUp;
	private Vector3 m_downPosition;
	private Vector3 m_upPosition;
	private Vector3 m_currentPosition;
	private float m_timeInCurrentState;
	
	[System.Serializable]
	public class WaveSettings
	{
		public bool startUp;
		public float timeUp; 
		public float timeDown;
		public float speedUp;
		public float speedDown;
	}
	
	public float m_nutBounceUpAngle = 45;
	
	private ArrayList boatList = new ArrayList();

	protected override void Start()
	{
		base.Start();
		
		m_upPosition = GetStartPosition();
		// The lowered position sits one collider height below the start, so the column sinks by
		// its own full height.
		m_downPosition = m_upPosition + new Vector3(0, -collider.bounds.size.y, 0);
		
		m_currentPosition = m_upPosition;
		m_timeInCurrentState = 0;
		
		if (rigidbody != null)
		{
			rigidbody.Sleep();
		}
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		// Wave time restarts at zero on the frame the active wave number changes.
		if ( GetLevelController().GetActiveWaveNumber() != m_currentWave )
		{
			m_timeInCurrentWave = 0;
			m_currentWave = GetLevelController().GetActiveWaveNumber();
		}
		else
		{
			m_timeInCurrentWave += Time.deltaTime;
		}

		WaveSettings settings = null;
		
		if ( m_waveSettings != null && m_waveSettings.Length > 0 )
		{
			// Entries are picked by wave number minus one, and waves past the end reuse the last
			// entry; with three entries, wave 2 uses the second and wave 5 the third.
			settings = m_waveSettings[m_waveSettings.Length-1];
			
			if ( m_currentWave <= m_waveSettings.Length )
			{
				settings = m_waveSettings[m_currentWave - 1];
			}
			
			bool bHandled = false;

			// For the first timeUp seconds of a startUp wave, or the first timeDown seconds
			// otherwise, the column is held in its starting direction whatever the state timing
			// says.
			if ( settings.startUp )
			{
				if ( m_timeInCurrentWave < settings.timeUp )
				{
					m_wantsUp = true;
					bHandled = true;
				}
			}
			else
			{
				if ( m_timeInCurrentWave < settings.timeDown )
				{
					m_wantsUp = false;
					bHandled = true;
				}
			}
			
			if (!bHandled)
			{
				// After that it alternates: staying Down longer than timeDown asks for up, and
				// staying Up longer than timeUp asks for down; time spent in the moving states
				// never triggers a switch.
				if ( m_state == State.Down && m_timeInCurrentState > settings.timeDown )
				{
					m_wantsUp = true;
				}
				else if ( m_state == State.Up && m_timeInCurrentState > settings.timeUp )
				{
					m_wantsUp = false;
				}
			}
		}
		
		if ( settings != null )
		{
			UpdatePosition(settings);
		}
		
		base.Update ();
	}
	
	private void UpdatePosition(WaveSettings currentSettings)
	{
		// Start put the body to sleep, so it is woken on every step before being moved.
		rigidbody.WakeUp();

		switch (m_state)
		{
		case State.Down:
			if (m_wantsUp)
			{
				SetState(State.MovingUp);
			}
			break;	
		case State.Up:
			if ( !m_wantsUp)
			{
				SetState(State.MovingDown);
			}
			else
			{
				// While Up and still wanting up, it keeps easing toward the raised position.
				float amount = currentSettings.speedUp * GetFrameTime();
				m_currentPosition = Vector3.MoveTowards(m_currentPosition, m_upPosition, amount);
				transform.position = m_currentPosition;
			}
			break;	
		// In the moving states a change of wish reverses direction at once, and coming within 0.01
		// of the target settles into Down or Up.
		case State.MovingDown:
			if (m_wantsUp)
			{
				SetState(State.MovingUp);
			}
			else if (Vector3.Distance(transform.position, m_downPosition) < 0.01f)
			{
				SetState(State.Down);
			}
			else
			{
				float amount = currentSettings.speedDown * GetFrameTime();
				m_currentPosition = Vector3.MoveTowards(m_currentPosition, m_downPosition, amount);
				transform.position = m_currentPosition;
			}
			break;	
		case State.MovingUp:
			if (!m_wantsUp)
			{
				SetState(State.MovingDown);
			}
			else if (Vector3.Distance(transform.position, m_upPosition) < 0.01f)
			{
				SetState(State.Up);
			}
			else
			{
				float amount = currentSettings.speedUp * GetFrameTime();
				m_currentPosition = Vector3.MoveTowards(m_currentPosition, m_upPosition, amount);
				transform.position = m_currentPosition;
			}
			break;	
		}
		
		for (int i = 0; i < boatList.Count; ++i)
		{
			BoatScript boat = (BoatScript)(boatList[i]);
			
			if (boat != null)
			{
				// calculate how much the object is  above the Destination Y position...
				
				float minDistance = m_upPosition.y - m_downPosition.y;
				// Lifting works on the boat's extra vertical offset; subtracting that offset from
				// the boat's y gives its base height.
				float currentY = boat.wayPointMovement.GetAdditionalY2();
				
				float boatYPos = boat.transform.position.y - currentY;
			
				minDistance -= boatYPos;
				
				// Example: column height 2, fountain y 1 and boat y 0.5 with offset 0 give base
				// 0.5, distance 1.5 and a goal of 1 + 1.5 - 0.5 = 2, so the offset moves toward
				// 1.9.
				float desiredPos = (this.transform.position.y + minDistance);
				desiredPos -= boatYPos;
				// This only raises the offset; when the goal is at or below the current offset,
				// nothing changes here.
				if (desiredPos > currentY)
				{
					
					// the boat is below where its suppose to be...
					float y = desiredPos - 0.1f;
					y = Mathf.Max(0, y);
					
					float speed = currentSettings.speedUp;
					
					// A speedUp of zero would never move the boat, so 1 is used instead.
					if (speed == 0)
					{
						speed = 1;
					}
					
					currentY = Mathf.MoveTowards(currentY, y, speed * GetFrameTime());	
					boat.wayPointMovement.SetAdditionalY2(currentY);
				}
			}
		}
		
		// UpdatePosition runs only when wave settings exist, so the queue is only cleared in that
		// case.
		boatList.Clear();
		
		m_timeInCurrentState += GetFrameTime();
	}
	
	private void SetState(State newState)
	{
		m_state = newState;
		m_timeInCurrentState = 0;
	}
	
	private void OnTriggerStay(Collider other)  
	{
		BoatScript boat = other.GetComponent<BoatScript>();
		
		if ( boat != null )
		{
			// This runs on every physics step while the overlap lasts, so the same boat can be
			// queued more than once before the next update.
			boatList.Add(boat);
		}
		
		OnCollidedWithGameObject(other.gameObject);
	}
	
	private void OnCollisionEnter( Collision collision ) 
	{
		GameObject go = collision.gameObject;
		
		OnCollidedWithGameObject(go);
	}
	
	private void OnCollidedWithGameObject(GameObject _gameObject)
	{
		NutScript nutScript = _gameObject.GetComponent<NutScript>();
		
		if ( nutScript != null )
		{
			Vector3 vel = nutScript.rigidbody.velocity;
			
			
			
			float speed = vel.magnitude;
			
			// The velocity is flattened and rotated by m_nutBounceUpAngle about the horizontal
			// axis perpendicular to it, then rescaled to the original speed; a nut at (10,0,0)
			// with 45 degrees leaves at about (7.07,7.07,0).
			Vector3 axis = Vector3.Cross( vel.normalized, new Vector3(0,1,0) );
			
			vel.y = 0;
			
			Vector3 newVel = Quaternion.AngleAxis(m_nutBounceUpAngle, axis) * vel;
			
			newVel.Normalize();
			newVel.Scale( new Vector3(speed, speed, speed ) ); 
			
			nutScript.rigidbody.velocity = newVel;
		}
	}
	
}
