/*
 * Moves a point along a path of scene waypoints at a set speed. Its owner calls OnStart once,
 * calls Update each frame and reads GetCurrentPosition. Null entries in wayPoints are skipped, so
 * indices count only non-null waypoints. On reaching a waypoint it advances, wraps from last to
 * first or jumps straight back to the first when snapBackToStart is set, and then waits for that
 * waypoint's waitTimes entry. Two extra Y values are added to the reported position; the second
 * decays to zero unless SetAdditionalY2 is called that frame.
 */
using UnityEngine;

[System.Serializable]
public class WayPointMovementScript {

	//Inspector
	public	float		m_speed		= 0;
	
	public	bool		snapBackToStart = false;
	public	GameObject[] wayPoints;

	public	float[]		waitTimes;

	public	bool		isEnabled = true;
	
	//Utility
	private	int			currentWayPointIndex = 0;
	private	float		currentPositionFraction = 0f;
	private	Vector3		currentPosition = new Vector3();

	private	Vector3		startPosition = new Vector3();
	
	/// <summary>
	/// Above zero it counts down seconds before moving on; below zero it halts movement and zeroes
	/// the speed; zero means moving.
	/// </summary>
	private	float		m_waitTimer = 0;
	private	float		m_additionalY = 0;
	private	float		m_additionalY2 = 0;
	
	/// <summary>
	/// Set by SetAdditionalY2 and cleared at the end of each Update, so the decay skips only the
	/// frame it was set.
	/// </summary>
	private	bool		m_hasSetAdditionalY2ThisFrame = false;
	
	private	GameObject	m_nextTarget = null;

	/// <summary>
	/// When set, arriving at the next waypoint raises m_needsDestroying for the owner instead of
	/// advancing.
	/// </summary>
	public bool		m_destroyAtNextWaypoint = false;
	public bool		m_needsDestroying = false;
	public float	m_timeNeedingDestroying = 0;
	
	public void OnStart(){
		Reset();
	}
	
	
	public void SetSpeed(float speed){
		m_speed = speed;
	}
	
	public void SetStartPosition(Vector3 _startPosition){
		startPosition = _startPosition;
	}
	
	/// <summary>
	/// With no waypoints the position falls back to startPosition, so SetStartPosition must come
	/// first; extra Y values and destroy flags are left as they are.
	/// </summary>
	public void Reset(){
		currentWayPointIndex = 0;
		
		if(GetNumWayPoints() == 0){
			currentPosition = startPosition;
		} else {
			currentPosition = GetWayPoint(0).transform.position;
		}
		
		m_waitTimer = 0;
		m_hasSetAdditionalY2ThisFrame = false;

	}
	
	public void Update(float frameTime){

		int numWaypoints = GetNumWayPoints();
		// With fewer than two waypoints there is nothing to arrive at, so the flag is raised at
		// once.
		if(m_destroyAtNextWaypoint && numWaypoints < 2){
			m_needsDestroying = true;
			return;
		}

		if(numWaypoints == 0){

		} else if(numWaypoints == 1) {
			currentPosition = GetWayPoint(0).transform.position;
		} else {
			// Wraps, so with 3 waypoints at index 2 the target is waypoint 0.
			int targetWayPoint = (currentWayPointIndex+1) % numWaypoints;
			
			
			// A negative timer holds the target on the current waypoint.
			if(m_waitTimer < 0){
				targetWayPoint = currentWayPointIndex;
			}
			
			m_nextTarget = GetWayPoint(targetWayPoint);
			
			Vector3 target = m_nextTarget.transform.position;
			
			float distance = Vector3.Distance(currentPosition, target);
			// At speed 5 and a frame time of 0.02 the step is 0.1; when already on the target, a
			// step of 1 is harmless because MoveTowards never overshoots.
			float distanceToTravel = 1f;
			
			if(distance > .0001f){
				distanceToTravel = m_speed * frameTime;
			}
			
			Vector3 newPosition;
			
			if(m_waitTimer < 0){
				m_speed = 0;
				newPosition = currentPosition;
			} else if(m_waitTimer > 0){
				// Clamped at zero, so a 0.01 timer with a 0.02 frame ends the wait and movement
				// resumes next frame.
				m_waitTimer = Mathf.Max(m_waitTimer-frameTime, 0);
				newPosition = currentPosition;
			} else {
				newPosition = Vector3.MoveTowards( currentPosition, target, distanceToTravel );
				
				// Arrival is within 0.01 units, and at zero speed a waypoint never counts as
				// reached.
				if(Vector3.Distance( newPosition, target ) < 0.01f && m_speed > 0){
					
					if(m_destroyAtNextWaypoint){
						m_needsDestroying = true;
						return;
					}
					
					// Index+2 equal to the count means the last waypoint was reached; with 4
					// waypoints, arriving at 3 from 2 resets to 0 and snaps there.
					if(currentWayPointIndex+2 == numWaypoints && snapBackToStart){
						currentWayPointIndex = 0;
						newPosition =  GetWayPoint(0).transform.position;
					} else {
						currentWayPointIndex = (currentWayPointIndex+1) % numWaypoints;
					}
					// Wait times are indexed by the new current waypoint, and missing entries
					// leave the timer at 0.
					if(waitTimes != null && currentWayPointIndex < waitTimes.Length){
						m_waitTimer = waitTimes[currentWayPointIndex];
					}
				}
			}
			
			currentPosition = newPosition;

		}
		if(!m_hasSetAdditionalY2ThisFrame){
			// Decays the offset toward zero by one unit per second.
			m_additionalY2 = Mathf.MoveTowards(m_additionalY2, 0, 1f*frameTime);
		}
		
		m_hasSetAdditionalY2ThisFrame = false;
	}
	
	public bool GetIsActive(){
		return ( (wayPoints == null || wayPoints.Length >= 0) && isEnabled );
	}
	
	public Vector3 GetCurrentPosition(){
		return currentPosition + new Vector3(0, m_additionalY+m_additionalY2, 0);
	}
	
	public Vector3 GetStartPosition(){
		return startPosition;
	}
	
	public bool GetIsWaiting(){
		return m_waitTimer > 0;
	}
	
	public GameObject GetCurrentTarget(){
		return m_nextTarget;
	}
	
	public float GetAdditionalY2(){
		return m_additionalY2;
	}
	
	/// <summary>
	/// Counts only non-null entries; Unity objects that were destroyed compare equal to null, so
	/// they are skipped too.
	/// </summary>
	public int GetNumWayPoints(){
		if(wayPoints == null){
			return 0;
		}
		
		int numWaypoints = 0;
		foreach(GameObject waypoint in wayPoints){
			if(waypoint == null){
			} else {
				numWaypoints += 1;
			}
		}
				
		return numWaypoints;
	}
	
	/// <summary>
	/// The index counts non-null entries only, and an index out of range returns null.
	/// </summary>
	public GameObject GetWayPoint(int index){
		if(wayPoints == null){
			return null;
		}
		
		int visibleIndex = 0;
		foreach(GameObject waypoint in wayPoints){
			if(waypoint == null){
			} else {
				if(visibleIndex == index){
					return waypoint;
				}
				visibleIndex += 1;
			}
		}
		return null;
	}
	
	public void SetAdditionalY(float additionalY){
		m_additionalY = additionalY;
	}
	
	/// <summary>
	/// Marks this frame so Update does not decay the new value.
	/// </summary>
	public void SetAdditionalY2(float additionalY){
		m_additionalY2 = additionalY;
		m_hasSetAdditionalY2ThisFrame = true;
	}

}
