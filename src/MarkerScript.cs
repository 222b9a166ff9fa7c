using UnityEngine;

/// <summary>
/// Tags a waypoint or spawn marker. LevelControllerScript moves the markers away from the centre
/// to the edges of the screen; IncidentalMarker builds on it.
/// </summary>
public class MarkerScript : MonoBehaviour
{
}
