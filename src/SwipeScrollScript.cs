/*
 * Follows a left-button drag each frame and keeps the offset from the press point and the offset
 * since the last frame, both as screen fractions. Nothing calls Update by itself, so the owner
 * must call it once per frame.
 */
using UnityEngine;

public class SwipeScrollScript 
{
	Vector3 m_startDragPoint = new Vector3();
	Vector3 m_swipeDelta;
	
	Vector3 m_lastPosition = new Vector3();
	Vector3 m_swipeDeltaThisFrame;
	bool m_isDown;

	// Use this for initialization
	public void Start () 
	{
	}
	
	// Update is called once per frame
	public void Update () 
	{
		bool isDown = Input.GetMouseButton (0);
		
		// m_isDown still holds last frame's state, so on the press frame both deltas stay zero.
		// Movement is first reported on the next frame. On the release frame one last delta is
		// still measured.
		if (isDown != m_isDown) {
			if (isDown) {
				m_startDragPoint = Input.mousePosition;
				m_lastPosition = m_startDragPoint;
			}
		}
		
		if (m_isDown) {
			m_swipeDelta = Input.mousePosition - m_startDragPoint;
			m_swipeDeltaThisFrame = Input.mousePosition - m_lastPosition;
			m_lastPosition = Input.mousePosition;
		} else {
			m_swipeDelta = new Vector3();
			m_swipeDeltaThisFrame = new Vector3();
		}
		
		m_isDown = isDown;
	}
	
	public bool GetIsSwiping()
	{
		return m_isDown;
	}
	
	public Vector3 GetSwipeDelta()
	{
		Vector3 ret = m_swipeDelta;
		// Dividing by screen size gives a fraction. For example, 192 px of drag on a 1920 px wide
		// screen returns 0.1.
		ret.x /= Screen.width;
		ret.y /= Screen.height;
		return ret;
	}
	
	public Vector3 GetSwipeDeltaThisFrame()
	{
		Vector3 ret = m_swipeDeltaThisFrame;
		ret.x /= Screen.width;
		ret.y /= Screen.height;
		return ret;
	}
	
}
