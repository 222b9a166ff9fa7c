/*
 * Slides the material's vertical texture offset from startYOffset to endYOffset over lifeTime
 * seconds, keeps the horizontal offset, and then destroys the object.
 */
using UnityEngine;

public class WaterRippleScript : MonoBehaviour {
	
	public float lifeTime = 2.0f;
	public float startYOffset = 0.0f;
	public float endYOffset = 1.0f;
	
	private float timeAlive = 0.0f;

	// Use this for initialization
	void Start () {
		timeAlive = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		float value = 0.0f;
		// If lifeTime is zero or less, the offset stays at 0 and the object is destroyed on its
		// first Update.
		if(lifeTime > 0.0f) {
			value = Mathf.Lerp (startYOffset, endYOffset, timeAlive / lifeTime);
		}
		renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x, value);
		
		timeAlive += Time.deltaTime;
		if(timeAlive > lifeTime) {
			Destroy(gameObject);
		}
	}
}
