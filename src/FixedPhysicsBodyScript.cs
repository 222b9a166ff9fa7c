using UnityEngine;

public class FixedPhysicsBodyScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Starts the body asleep so physics does not move it until something wakes it.
		rigidbody.Sleep();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
