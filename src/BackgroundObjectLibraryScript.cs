/*
 * Holds inspector-filled arrays of named background objects and named sets of object names. GetSet
 * and GetObject look entries up by exact name with a linear scan, returning the first match or
 * null.
 */
using UnityEngine;

public class BackgroundObjectLibraryScript : MonoBehaviour
{
	[System.Serializable]
	public class BackgroundObjectData
	{
		public string name;
		public GameObject backgroundObject;
		public GameObject markerObject; // position to put new thing
	}

	/// <summary>
	/// Filled on the first GetInstance call by a scene search; while no library exists it stays
	/// null, and every call searches again.
	/// </summary>
	public static BackgroundObjectLibraryScript s_instance = null;
	
	#region "statics"
	public static BackgroundObjectLibraryScript GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = FindObjectOfType(typeof(BackgroundObjectLibraryScript)) as BackgroundObjectLibraryScript;
		}

		return s_instance;
	}
	#endregion
	
	#region "inspectorValues"	
	public BackgroundObjectData[] backgroundObjectList;	
	public BackgroundObjectSetScript[] backgroundObjectSetList;	
	#endregion

	#region "userMethods"
	/// <summary>
	/// Throws if backgroundObjectSetList was never assigned; otherwise returns null when no set has
	/// this name.
	/// </summary>
	public BackgroundObjectSetScript GetSet(string name)
	{
		foreach (BackgroundObjectSetScript set in backgroundObjectSetList)
		{
			if (set.name == name)
			{
				return set;
			}
		}

		return null;
	}
	public BackgroundObjectData GetObject(string name)
	{
		foreach (BackgroundObjectData obj in backgroundObjectList)
		{
			if (obj.name == name)
			{
				return obj;
			}
		}
		
		return null;
	}
	#endregion
}
