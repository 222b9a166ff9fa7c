using UnityEngine;

public class WhirlpoolScript : GameObjectScript
{
	public float m_suckInFraction = 0.3f;
	public float m_minBendAngle = 0.25f;
	public float m_maxBendAngle = 1.0f;
	public float m_scale = 1.0f;

	protected override void Start()
	{
		base.Start();
		
		if (rigidbody != null)
		{
			// Sleep keeps the physics engine from moving the whirlpool until something wakes the
			// body.
			rigidbody.Sleep();
		}
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}
	
	void OnTriggerEnter(Collider other)
	{
		OnCollidedWithGameObject(other.gameObject);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		GameObject otherObject = collision.gameObject;
		OnCollidedWithGameObject(otherObject);
	}
	
	void OnCollidedWithGameObject(GameObject otherGameObject)
	{
		NutScript nut = otherGameObject.GetComponent<NutScript>();
		if (nut != null)
		{
			// nut - calculate the vector between the nut and the whirlpool
			Vector3 v = otherGameObject.gameObject.transform.position - gameObject.gameObject.transform.position;
			// Only horizontal distance counts.
			v.y = 0;

			// if the nut is below the suck-in boundary then we can stop it entirely.			
			float distance = v.magnitude;
			// s is half the x scale and is treated as the whirlpool's radius.
			float s = transform.localScale.x * 0.5f; // boundary/ 2
			float b = s * m_suckInFraction; // boundary for full suck up

			if (distance < b) // full suck up
			{
				// bring the nut to a complete halt
				nut.rigidbody.velocity = new Vector3(); 
			}
			else
			{
				float innerBoundary = (1.0f-m_suckInFraction)*s;
				// r falls linearly from m_maxBendAngle at b to m_minBendAngle at s. With scale 2,
				// s = 1 and b = 0.3. At a distance of 0.65, r = 0.5 * (0.25 - 1) + 1 = 0.625.
				float r = (( ((distance - b) / innerBoundary) * (m_minBendAngle-m_maxBendAngle)) + m_maxBendAngle);

				float angle = r*m_scale;

				// v runs from the whirlpool centre to the nut and is not normalised, so the change
				// also scales with distance.
				nut.rigidbody.velocity += v * angle;
			}
		}
	}
}
