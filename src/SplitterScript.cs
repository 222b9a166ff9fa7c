/*
 * Acts as a one-shot splitter. Any trigger or collision contact explodes every BoatScript within
 * m_blastRadius and destroys this object. If the contact was a stone, it also spawns two stones
 * from nutPrefab that diverge by plus and minus m_splitAngle from that stone's last sampled
 * velocity, each reported to the level controller.
 */
using UnityEngine;

public class SplitterScript : GameObjectScript {

	public GameObject nutPrefab = null;
	
	public float m_blastRadius = 2.0f;
	public float m_splitAngle = 45.0f;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();	
		
		//Go to sleep ?
		if (rigidbody!=null)
		{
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
	
	private void OnCollidedWithGameObject(GameObject _gameObject)
	{	
		//Load in boat scripts
		BoatScript[] boatScripts  = FindObjectsOfType(typeof(BoatScript)) as BoatScript[];
		
		foreach(BoatScript boat in boatScripts)
		{
			// Distance is measured from this splitter, not from the object that touched it.
			float dist = Vector3.Distance(gameObject.transform.position, boat.transform.position);
			
			if (dist < m_blastRadius)
			{	
				boat.ExploadBoat();
			}
		}

		//Destroy ourselves...
		DestroyObject();

		NutScript hitNut = _gameObject.GetComponent<NutScript>();

		if (hitNut!=null)
		{
			//Split into 2
			GameObject obj1 = Instantiate(nutPrefab) as GameObject;
			GameObject obj2 = Instantiate(nutPrefab) as GameObject;
			NutScript script1 = obj1.GetComponent<NutScript>();
			NutScript script2 = obj2.GetComponent<NutScript>();
			
			if (script1!=null)
			{
				//Get velocity
				Vector3 nutVelocity = hitNut.GetLastVelocity();

				//Project new velocities from 0 - deviation to 0+deviation
				
				obj1.transform.position = hitNut.transform.position + new Vector3(0.25f,0.0f,0.0f);
				// The two copies start 0.25 either side of the hit stone on x.
				obj2.transform.position = hitNut.transform.position - new Vector3(0.25f,0.0f,0.0f);
				
				//Wake objects
				script1.rigidbody.WakeUp();
				script2.rigidbody.WakeUp();
				
				//Give them velocities (NutScript.Start scales a start velocity by 4)
				script1.SetStartVelocity(MathsScript.Vector3Rotate(nutVelocity, 0.0f, m_splitAngle*Mathf.Deg2Rad) / 4.0f);
				script2.SetStartVelocity(MathsScript.Vector3Rotate(nutVelocity, 0.0f, -m_splitAngle*Mathf.Deg2Rad) / 4.0f);
				GetLevelController().OnStoneAddedToSceneButNotByPlayer();
				GetLevelController().OnStoneAddedToSceneButNotByPlayer();
			}
		}
	}
}
