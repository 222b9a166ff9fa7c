/*
 * Names a set and lists the background object names that it brings in, which
 * BackgroundManagerScript resolves through the library.
 */
using UnityEngine;

[System.Serializable]
public class BackgroundObjectSetScript
{
	public string name;
	public string[] backgroundObjectList;
}
