/*
 * Deflects any stone that touches this object by turning its velocity through m_bounceAngleD and
 * firing a bounce effect. The sign of the turn depends on whether the stone travels along or
 * against the tangent around this object's centre.
 */
using UnityEngine;
using System.Collections;

public class RubberRingScript : GameObjectScript {

	public float rotationSpeed = 0.0f;

	private BarrelRampScript thisBarrelScript;
	
	public float nutBounceSpeedScale = 1.5f;
	public float nutBounceUpAngle = 45f;
	public float whichSideThreshold = 0.6f;
	public float m_bounceAngleD = 45.0f;

	public EffectsScript nutHitEndEffect = new EffectsScript();
	public EffectsScript nutBounceEffect = new EffectsScript();

	private ArrayList barrelList=new ArrayList();

	// Use this for initialization
	protected override void Start ()
	{
		nutBounceEffect.SetOwner(gameObject);
		
		thisBarrelScript = GetComponent<BarrelRampScript>();
		
		
		// Gathers every BarrelRampScript in the scene except one on this object.
		BarrelRampScript[] barrelScripts  = FindObjectsOfType(typeof(BarrelRampScript)) as BarrelRampScript[];
		
		foreach(BarrelRampScript bScript in barrelScripts)
		{		
			if(bScript != thisBarrelScript)
			{
				barrelList.Add(bScript);
			}
		}

		base.Start();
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
	
	private void OnCollidedWithGameObject(GameObject gameObject)
	{

		NutScript nutScript =  gameObject.GetComponent<NutScript>();

		if (nutScript != null)
		{
			Vector3 velocity = nutScript.rigidbody.velocity;
			Vector3 toNut = nutScript.gameObject.transform.position - transform.position;

			toNut.y = 0.0f;

			// The horizontal offset turned a quarter turn gives the tangent: an offset of (1,0,0)
			// gives (0,0,1), so a stone moving +z turns by +m_bounceAngleD and one moving -z by
			// the negative angle.
			Vector3 dir = Vector3.Normalize(new Vector3(-toNut.z, 0, toNut.x));
			toNut = toNut.normalized;
			
			float angleToUseD = (Vector3.Dot(dir,velocity) < 0.0f) ? -m_bounceAngleD : m_bounceAngleD;
						
			velocity = MathsScript.Vector3Rotate(velocity, 0.0f, angleToUseD*Mathf.Deg2Rad);
			nutScript.rigidbody.velocity = velocity;
			
			if (nutBounceEffect!=null)
			{
				nutBounceEffect.FireEffects(transform.position);
			}
		}
	}
}
