using UnityEngine;
using System.Collections;

public class SwipeInputScript 
{
	public enum SwipeDirection
	{
		Left,
		Right,
		Up,
		Down,
		DontKnow
	}

	public struct PointRecord
	{
		public Vector3 screenPos;
		public Vector3 worldPos;
		public Vector3 worldGroundPos;
		public bool onGround;

		/// <summary>
		/// Builds a ray through the screen point. worldPos lies on that ray at a distance of screen
		/// y * 0.02 (y = 500 gives 10 units). worldGroundPos is where the ray meets the y = 0
		/// plane. If the ray misses that plane, onGround is false and worldGroundPos keeps worldPos
		/// with y flattened to 0.
		/// </summary>
		public PointRecord(Vector3 screenPosition)
		{
			screenPos = screenPosition;
			float worldDist = screenPosition.y * 0.02f;
			Ray ray = Camera.main.ScreenPointToRay(screenPosition);
			worldPos = ray.origin + (ray.direction * worldDist);
			worldGroundPos = worldPos;
			worldGroundPos.y = 0;
			Plane p = new Plane(new Vector3(0,1,0), Vector3.zero);
			float distToGround = 0;
			
			// Plane.Raycast returns false when the ray is parallel to the plane or the plane lies
			// behind the ray origin.
			if(p.Raycast(ray, out distToGround))
			{
				this.onGround = true;
				this.worldGroundPos = ray.origin + (ray.direction * distToGround);
			}
			else
			{
				this.onGround = false;
			}

		}
	};

	public struct SwipeInfo
	{
		public Vector3 swipeVector;
		public Vector3 swipeVector3DGround;
		public Vector3 swipeDir;
		public float swipeTime;
		public float swipeCurveFactor;
	};
	
	public float heldDownTime;
	private bool mouseButtonDown;
	
	public float smallDiffThreshold = 40; // the larger this value the more confined the swipe is to a single axis
	public float swipeThresholdToTrigger = 50; //how far the swipe has to go to count as a swipe

	public float m_screenHeightFractionThreshold = 0.1f;
	
	private Vector3 mouseButtonDownPos = new Vector3();
	ArrayList handlerList = new ArrayList();
	ArrayList swipePoints = new ArrayList();
	
	
	public void Start () 
	{
	
	}
	
	public void DrawDragLine()
	{
		for(int i = 0; i < swipePoints.Count-1; ++i)
		{
			PointRecord p0 = (PointRecord) swipePoints[i];
			PointRecord p1 = (PointRecord) swipePoints[i+1];

			Debug.DrawLine(p0.worldGroundPos, p1.worldGroundPos); 
		}
	}
	// Update is called once per frame
	public void Update () 
	{
		DrawDragLine ();

		bool fire = Input.GetMouseButton (0);

		//DEBUG
		if (Input.GetKeyDown (KeyCode.Space)) 
		{
			SwipeInfo ss = new SwipeInfo ();
			ss.swipeCurveFactor = 0;
			ss.swipeDir = new Vector3 (0, -1, 0);
			ss.swipeVector = new Vector3 (0, 0, 1);
			ss.swipeVector3DGround = new Vector3 (0, 0, 1);
			ss.swipeTime = 0.5f;
		
			OnSwiped (SwipeDirection.Up, 0.0f);
			OnSwiped (ss);
		}
		//DEBUG
		
		//see whether the user starts swiping on top of an object.
		if(fire && !mouseButtonDown)
		{
			// A single false vetoes the drag. Because of the && short-circuit, handlers after the
			// first refusal are not asked at all.
			for(int i = 0; i < handlerList.Count; ++i)
			{
				IInputHandlerScript handler = (IInputHandlerScript) handlerList[i];
				fire = fire && handler.OnRequestStartDrag(Input.mousePosition.x, Input.mousePosition.y);
			}
		}
		
		//only start fresh swipe if we're not holding a mouse button down
		if(!mouseButtonDown)
		{
			//track our about to begin holding our mouse down ,but still not registered a swipe.
			if(fire)
			{
				mouseButtonDown = true;
				mouseButtonDownPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
				heldDownTime += Time.deltaTime;
				swipePoints.Clear();
				AddPointRecord();
			}
			else
			{
				heldDownTime = 0;
			}
		}
		//holding our mouse button down, and officially tracking a swipe
		else
		{
			if(fire)
			{
				//keep track of how long we've held the mouse button down
				heldDownTime += Time.deltaTime;
				
				//detect back-tracking in the y axis of swipes, reset the swipe points if found
				//this is done to allow a user to hold their finger basically on the same spot for
				//a long time without accidentally triggering a swipe due to a faulty finger wobble
				if(swipePoints.Count > 0)
				{
					PointRecord lastPoint = (PointRecord) swipePoints[swipePoints.Count-1];
					// This compares against the last recorded point, which may be older than the
					// last frame if later points missed the ground.
					float SwipeVectorY = Input.mousePosition.y - lastPoint.screenPos.y;
					if(SwipeVectorY < 0)
					{
						swipePoints.Clear();
						AddPointRecord();
						mouseButtonDownPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
						heldDownTime = 0;
					}
					else
					{
						//we're still holding our mouse button down, gathering swipe points
						//if the swipe points we have have remained the same for a while, reset the swipe points
						//as if they've been staying in the same spot, no need to count it as a swipe
						if(NotMovedMuch ())
						{
							swipePoints.Clear();
							AddPointRecord();
							mouseButtonDownPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
							heldDownTime = 0;
						}
						else
						{
							AddPointRecord();
						}
					}
				}
				else
				{
					AddPointRecord();
				}
				
				
			}
			else
			{
				//close the last point of the swipe. We've finished it.
				AddPointRecord();
				//if the vector between swipe points is large enough to register as a swipe
				if(SwipeIsLargeEnough ())
				{
					// These are start minus end, so the signs are opposite to the finger movement:
					// dx > 0 means the finger moved left.
					float dx = mouseButtonDownPos.x - Input.mousePosition.x;
					float dy = mouseButtonDownPos.y - Input.mousePosition.y; 
					float ax = Mathf.Abs(dx);
					float ay = Mathf.Abs(dy);
					
					SwipeDirection sd = SwipeDirection.DontKnow;
					// A direction needs more than swipeThresholdToTrigger of travel on one axis
					// and less than smallDiffThreshold on the other. For example, dx = 80 with ay
					// = 30 gives Right, while diagonal swipes stay DontKnow.
					if(dx>swipeThresholdToTrigger && ay <smallDiffThreshold) 
						sd = SwipeDirection.Right;
					else if(dx<-swipeThresholdToTrigger && ay<smallDiffThreshold)
						sd = SwipeDirection.Left;
					else if(dy<-swipeThresholdToTrigger && ax<smallDiffThreshold)
						sd = SwipeDirection.Down;
					else if(dy>swipeThresholdToTrigger && ax<smallDiffThreshold)
						sd = SwipeDirection.Up;
					
					//notify the old CallBack
					OnSwiped(sd, 0);
					
					//notify the new CallBack
					SwipeInfo ss = new SwipeInfo();
					ss.swipeVector = new Vector3(dx, dy, 0);
					ss.swipeVector3DGround = GetSwipeDirection3DGround();
					ss.swipeDir = GetSwipeDirection();
					ss.swipeTime = heldDownTime;
					ss.swipeCurveFactor = GetCurveFactor();
					OnSwiped(ss);
				}
				else
				{
					// A release too short to count still goes to the old callback as Up with angle
					// 0, and the SwipeInfo callback is not called.
					OnSwiped (SwipeDirection.Up, 0);
				}
				
				//stop tracking new swipes
				mouseButtonDown = false;
				// swipePoints is kept, so the drag position getters still answer until the next
				// press clears it.
				heldDownTime = 0;
			}
		}
	}

	
	public bool SwipeIsLargeEnough()
	{
		// Fewer than three recorded points never count as a swipe, however far apart they are.
		if (swipePoints.Count < 3)
			return false;
		
		Vector2 v0 = ((PointRecord)swipePoints[0]).screenPos;
		Vector2 v1 = ((PointRecord)swipePoints[swipePoints.Count-1]).screenPos;
		float length = (v1-v0).magnitude;

		// For example, a height of 1080 with a fraction of 0.1 needs more than 108 pixels between
		// the first and last points.
		return length > (Screen.height * m_screenHeightFractionThreshold);
	}

	public bool NotMovedMuch()
	{
		if (swipePoints.Count < 5)
			return false;
		
		// This sums the two segments between the fourth-last and second-last points and leaves out
		// the newest point. With 10 points it sums indices 6-7 and 7-8. A total under 2 pixels
		// counts as still.
		int indexFrom = swipePoints.Count - 4;
		float accDist = 0;
		for (int i = indexFrom; i < swipePoints.Count - 2; ++i)
		{
			PointRecord pr0 = (PointRecord)swipePoints [i];
			PointRecord pr1 = (PointRecord)swipePoints [(i + 1)];
			accDist+= Vector3.Distance(pr0.screenPos, pr1.screenPos);
		}
		
		return accDist < 2;
	}
	
	public void AddHandler(IInputHandlerScript handler)
	{
		//make sure there aren't any duplicate handlers registered
		foreach(IInputHandlerScript alreadyAdded in handlerList)
		{
			// Handlers are compared by reference, so the same handler is registered only once.
			if(alreadyAdded == handler)
				return;
		}
		
		handlerList.Add(handler);
	}
	
	public void RemoveHandler(IInputHandlerScript handler)
	{
		handlerList.Remove (handler);
	}
	
	public bool GetIsBeingDragged()
	{
		return mouseButtonDown &&  swipePoints.Count > 2;
	}
	
	
	/// <summary>
	/// Needs at least one recorded point. GetLastFrameDragPosition needs at least two.
	/// </summary>
	public Vector3 GetStartDragPosition()
	{
		return ((PointRecord)swipePoints [0]).screenPos;
	}
	
	public Vector3 GetLastFrameDragPosition()
	{
		return ((PointRecord)swipePoints [swipePoints.Count-2]).screenPos;
	}

	public Vector3 GetEndDragPosition()
	{
		return ((PointRecord)swipePoints [swipePoints.Count-1]).screenPos;
	}

	public void OnSwiped(SwipeDirection swipeDirection, float angleD)
	{
		foreach(IInputHandlerScript handler in handlerList)
		{
			handler.OnSwiped(swipeDirection, angleD);
		}
	}
	public void OnSwiped(SwipeInfo swipeInfo)
	{
		foreach(IInputHandlerScript handler in handlerList)
		{
			handler.OnSwiped (swipeInfo);
		}
	}
	
	//adds a point to the series of swipe points
	//first checks if the point hits the ground, and won't count it if it doesn't
	public bool AddPointRecord()
	{
		PointRecord record = new PointRecord (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0));

		// Points whose ray misses the ground are dropped, so swipePoints can hold fewer entries
		// than the frames the button was held.
		if (record.onGround)
			swipePoints.Add (record);
		
		return record.onGround;
	}
	
	//2D screen direction
	public Vector3 GetSwipeDirection()
	{
		if (swipePoints.Count < 2)
			return new Vector3 (0, 0, 0);
		
		Vector3 startPoint = ((PointRecord)swipePoints [0]).screenPos;
		Vector3 endPoint = ((PointRecord)swipePoints [swipePoints.Count - 1]).screenPos;

		Vector3 swipeVector = endPoint - startPoint;
		// The vector is negated so it runs from end to start, the same sign convention as dx and
		// dy in Update.
		swipeVector = -swipeVector;
		return swipeVector;
	}
	
	//world space direction on the "ground"/"table"
	public Vector3 GetSwipeDirection3DGround()
	{
		if (swipePoints.Count < 2)
			return new Vector3 (0, 0, 0);

		Vector3 startPoint = ((PointRecord)swipePoints [0]).worldGroundPos;
		Vector3 endPoint = ((PointRecord)swipePoints [swipePoints.Count - 1]).worldGroundPos;
		
		Vector3 swipeVector = endPoint - startPoint;

		return swipeVector;
	}
	
	//cross product swipe with the direction vector, indicating whether a swipe doesn't lie
	//on a straight line, signifying a curved swipe of some fashion
	public float GetCurveFactor()
	{
		if (swipePoints.Count <4)
			return 0;

		Vector3 startPoint = ((PointRecord)swipePoints [0]).screenPos;
		Vector3 endPoint = ((PointRecord)swipePoints [swipePoints.Count - 1]).screenPos;
		
		Vector3 swipeVector = endPoint - startPoint;
		
		swipeVector = swipeVector.normalized;
		
		//get perpendicular of swipe direction
		float bx = swipeVector.x;
		swipeVector.x = -swipeVector.y;
		swipeVector.y = bx;

		// Both start at 0, so they hold the largest deviation on each side of the straight
		// start-to-end line.
		float minDist = 0;
		float maxDist = 0;
		for (int i = 1; i < (swipePoints.Count - 1); ++i)
		{
			Vector3 v = ((PointRecord)swipePoints[i]).screenPos;
			float proj = Vector3.Dot (v-startPoint, swipeVector);
			if(proj < minDist)
				minDist = proj;
			if(proj > maxDist)
				maxDist = proj;
		}
		
		// Deviations are relative to swipe length. For example, a 200 pixel swipe whose furthest
		// point is 30 pixels off the line gives 0.15.
		minDist/= (endPoint-startPoint).magnitude; 
		maxDist/= (endPoint-startPoint).magnitude;

		// The result is the larger deviation with its sign, which shows the side the swipe bends
		// towards. On a tie the positive side wins.
		if(-minDist>maxDist) 
			return minDist;
		return maxDist;
	}
	

	public void Reset()
	{
		// mouseButtonDown is left as it is, so a swipe in progress keeps being tracked from the
		// next point on.
		swipePoints.Clear ();
		heldDownTime = 0;
	}
}
