/*
 * Spawns moving objects from prefabs: a MovingObjectScript entry or the static CreateObject picks
 * a prefab through ObjectReferenceScript, resolves a random side, places the instance at a start
 * waypoint and hands its GameObjectScript the speed, start and end waypoints, start delay and
 * layer. ObjectReferenceScript maps object types to prefab arrays and side-and-layer pairs to
 * scene waypoints found by name. Left-side spawns are turned around the y axis. The static path
 * also attaches a warning built from the prefab stored by SetWarningPrefab.
 */
using UnityEngine;

[System.Serializable]
public class MovingObjectScript
{
	public ObjectType m_objectType;
	public GameObject m_gameObject = null;
	public float m_speed;
	public Side m_spawnSide;
	public int m_spawnLayer;
	public GameObject m_spawnMarker;
	public float m_startDelay;
	public int m_probability = 100;

	/// <summary>
	/// Shared by every spawn through the static CreateObject; whatever SetWarningPrefab last stored
	/// is what SetWarning receives, null until it is called.
	/// </summary>
	static GameObject s_warningPrefab = null;
   
    public static void SetWarningPrefab( GameObject prefab )
    {
        s_warningPrefab = prefab;
    }
    
    
    /// <summary>
    /// An explicit m_gameObject takes priority over a random prefab for m_objectType from
    /// referenceList.
    /// </summary>
    public GameObject CreateObject( ObjectReferenceScript referenceList, bool newSystem )
    {
        // get the object to construct
        GameObject templateObject = null;
        if( m_gameObject )
        {
        	templateObject = m_gameObject;
        }
        else
        {
        	templateObject = referenceList.GetGameObjectByObjectType( m_objectType );
        }
        
        GameObject retObject = Object.Instantiate( templateObject ) as GameObject;
        if (retObject != null)
        {
            // With a spawn marker set, the object starts at the marker, no side is resolved, no
            // turn is applied and endPos stays null, so wayPoints[1] is set to null below.
            GameObject startPos = m_spawnMarker;
            GameObject endPos = null;
            retObject.name = templateObject.name;
            if( m_spawnMarker == null )
            {
	            Side theSpawnSide = m_spawnSide;
	            if( theSpawnSide == Side.Random )
	            {
		            // Random.Range(0, 2) returns 0 or 1, giving each side even odds.
		            theSpawnSide = Random.Range( 0, 2 ) == 0 ? Side.Left : Side.Right;
	            }
	            
				// now determine the flight path
	            startPos = referenceList.GetWayPoint(theSpawnSide, m_spawnLayer);
	            // Start and end are the target waypoints of opposite sides for this layer; see
	            // GetWayPoint.
	            endPos = referenceList.GetWayPointTarget(theSpawnSide, m_spawnLayer);
	            if (theSpawnSide == Side.Left)
	            {
					// turn it the other way around!!!
					retObject.transform.RotateAround( new Vector3( 0f, 1f, 0f ), Mathf.PI );
	            }
            }

            // it's position is the thing that matters now...!
            retObject.transform.position = startPos.transform.position;
            GameObjectScript script = retObject.GetComponent<GameObjectScript>();
            if (script != null)
            {
                script.wayPointMovement.m_speed = m_speed;
                // Only the first two slots are replaced, and only when the array holds more than
                // one; a shorter array keeps its own waypoints.
                if (script.wayPointMovement.wayPoints.Length > 1)
                {
                    script.wayPointMovement.wayPoints[0] = startPos;
                    script.wayPointMovement.wayPoints[1] = endPos;
                }
                script.m_startDelay = m_startDelay;
                script.m_layerNumber = m_spawnLayer;
            }
        }
        return retObject;
    }
    
    /// <summary>
    /// Same placement as the instance method, but with no spawn marker or explicit prefab,
    /// honouring m_fixedOrientation, and attaching a warning of warningDuration.
    /// </summary>
    public static GameObject CreateObject( ObjectReferenceScript referenceList, ObjectType objectType, float speed, Side spawnSide, int spawnLayer, float startDelay, float warningDuration )
    {
        // get the object to construct
        GameObject templateObject = null;
        templateObject = referenceList.GetGameObjectByObjectType( objectType );
        
        GameObject retObject = Object.Instantiate( templateObject ) as GameObject;
        if (retObject != null)
        {
            retObject.name = templateObject.name;
            
            Side theSpawnSide = spawnSide;
            if( theSpawnSide == Side.Random )
            {
	            theSpawnSide = Random.Range( 0, 2 ) == 0 ? Side.Left : Side.Right;
            }
            
			// now determine the flight path
            GameObject startPos = referenceList.GetWayPoint(theSpawnSide, spawnLayer);
            GameObject endPos = referenceList.GetWayPointTarget(theSpawnSide, spawnLayer);

			GameObjectScript script = retObject.GetComponent<GameObjectScript>();
            if (theSpawnSide == Side.Left)
            {
            	// An object whose script has m_fixedOrientation set keeps its prefab rotation on
            	// the left side.
            	if( script == null || script.m_fixedOrientation == false )
            	{

					// turn it the other way around!!!
					retObject.transform.RotateAround( new Vector3( 0f, 1f, 0f ), Mathf.PI );
				}
            }

            // it's position is the thing that matters now...!
            retObject.transform.position = startPos.transform.position;

            if (script != null)
            {
                script.wayPointMovement.m_speed = speed;
                if (script.wayPointMovement.wayPoints.Length > 1)
                {
                    script.wayPointMovement.wayPoints[0] = startPos;
                    script.wayPointMovement.wayPoints[1] = endPos;
                }
                script.m_startDelay = startDelay;
                
                script.SetWarning( warningDuration, s_warningPrefab );

                script.m_layerNumber = spawnLayer;
            }
        }

        return retObject;
    }
}

/// <summary>
/// Links one object type to several prefab variants, one of which is chosen per spawn.
/// </summary>
[System.Serializable]
public class ObjectTypeReferenceEntry
{
	public ObjectType m_objectType;
	public GameObject[] m_prefabs;
};

public class ObjectReferenceScript : MonoBehaviour
{
    public ObjectTypeReferenceEntry[] m_objectTypeReferenceList;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

	/// <summary>
	/// The first entry with the type wins and one of its prefabs is chosen at random, the int
	/// Random.Range excluding the upper bound; returns null when no entry has the type.
	/// </summary>
	public GameObject GetGameObjectByObjectType( ObjectType objectType )
	{
		foreach( ObjectTypeReferenceEntry entry in m_objectTypeReferenceList )
		{
			if( entry.m_objectType == objectType)
			{
				return entry.m_prefabs[Random.Range(0, entry.m_prefabs.Length)];
			}
		}
		
		return null;
	}
            
	/// <summary>
	/// The start of a side is the target of the opposite side, so an object spawned on the left
	/// begins at the right-hand target and ends at the left-hand one.
	/// </summary>
	public GameObject GetWayPoint(Side side, int layer)
	{
		side = ((side == Side.Left) ? Side.Right : Side.Left);
		return GetWayPointTarget(side, layer);
	}
    /// <summary>
    /// Side.Right uses the first switch and any other side the second; layers outside 1 to 11 fall
    /// back to "Waypoint2" on both sides, so start and end are the same object. GameObject.Find
    /// returns null when no active object has the name.
    /// </summary>
    public GameObject GetWayPointTarget(Side side, int layer)
    {
        string name = "Waypoint2";
        if (side == Side.Right)
        {
            switch (layer)
            {
                case 1: name = "Waypoint1"; break;
                case 2: name = "Waypoint1b"; break;
                case 3: name = "Waypoint3"; break;
                case 4: name = "Waypoint3b"; break;
                case 5: name = "Waypoint5"; break;
                case 6: name = "Waypoint5b"; break;
                case 7: name = "Waypoint7"; break;
                case 8: name = "Waypoint7b"; break;
                case 9: name = "Waypoint9"; break;
                case 10: name = "Waypoint9b"; break;
                case 11: name = "Waypoint11"; break;
            }
        }
        else
        {
            switch (layer)
            {
                case 1: name = "Waypoint2"; break;
                case 2: name = "Waypoint2b"; break;
                case 3: name = "Waypoint4"; break;
                case 4: name = "Waypoint4b"; break;
                case 5: name = "Waypoint6"; break;
                case 6: name = "Waypoint6b"; break;
                case 7: name = "Waypoint8"; break;
                case 8: name = "Waypoint8b"; break;
                case 9: name = "Waypoint10"; break;
                case 10: name = "Waypoint10b"; break;
                case 11: name = "Waypoint12"; break;
            }
        }
        return GameObject.Find(name);
    }
}
