/*
 * Looks up the GameObjectScript component attached to a given GameObject.
 */
using UnityEngine;

public class GameObjectHelperScript
{
	static public GameObjectScript GetGameObjectScript(GameObject gameObject)
	{
		GameObjectScript script = gameObject.GetComponent<GameObjectScript>();

		return script;
	}
}
