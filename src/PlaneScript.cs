using UnityEngine;

public class PlaneScript : MonoBehaviour {

	public float speed = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Uses the raw frame time, not the level's playing time delta.
		float dist = speed * Time.deltaTime;						

		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + dist);
	}
}
