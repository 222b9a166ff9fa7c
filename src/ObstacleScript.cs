using UnityEngine;

public class ObstacleScript : GameObjectScript
{
	// Use this for initialization
	protected override void Start()
	{
		base.Start();	
		
		//Go to sleep ?
		if (rigidbody!=null)
		{
			// Starts asleep, so it stays still until woken.
			rigidbody.Sleep();
		}
	}
	
	// Update is called once per frame
	protected override void Update()
	{		
		base.Update();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		OnCollidedWithGameObject(other.gameObject);
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		GameObject gameObject = collision.gameObject;
		OnCollidedWithGameObject(gameObject);
	}
	
	/// <summary>
	/// Collisions add nothing beyond the base class.
	/// </summary>
	private void OnCollidedWithGameObject(GameObject gameObject)
	{

	}
}
