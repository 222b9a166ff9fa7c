using UnityEngine;


/// <summary>
/// Scene marker tagging a spawn spot for one kind of incidental.
/// </summary>
public class IncidentalMarker : MarkerScript
{
	public IncidentalType type;	//set this via the editor
}
