using UnityEngine;

/// <summary>
/// A mirror copy of another object across y=0, following it each frame.
/// </summary>
public class ReflectedObjectScript : MonoBehaviour
{
	private GameObject m_reflectedObject = null;
	private Transform m_reflectedTransform = null;
	private Transform m_myTransform = null;

	// Use this for initialization
	protected void Start ()
	{
		m_myTransform = transform;
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		// Without SetObject before the first Update, this object destroys itself.
		if (m_reflectedObject!=null)
		{
			//Destroy ourselves if the reflected thingy is destroyed
			if (m_reflectedObject.active == false)
			{
				Destroy(gameObject);
				return;
			}

			//Never go upwards!
			m_myTransform.position = new Vector3(m_reflectedTransform.position.x, Mathf.Min(-m_reflectedTransform.position.y,m_reflectedTransform.position.y), m_reflectedTransform.position.z);
			
			//x and z needs to be flipped
			m_myTransform.rotation = m_reflectedTransform.rotation;
			// Mirroring across the horizontal plane negates the x and z Euler angles.
			m_myTransform.rotation = Quaternion.Euler(-m_myTransform.rotation.eulerAngles.x, m_myTransform.rotation.eulerAngles.y, -m_myTransform.rotation.eulerAngles.z);
			
			//y scaling needs to be flipped
			m_myTransform.localScale = new Vector3(m_reflectedTransform.localScale.x, -m_reflectedTransform.localScale.y, m_reflectedTransform.localScale.z);
		
			if (renderer!=null)
			{
				// Hides along with the source.
				renderer.enabled = m_reflectedObject.renderer.enabled;
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void SetObject(GameObject refObject)
	{
		m_reflectedObject = refObject;
		m_reflectedTransform = refObject.transform;
		
		//The following hax is because we cannot have 2 renderers on one object
		
		//Copy mesh done by assigning more than once
		if (refObject.GetComponent<MeshFilter>() != null)
		{
			Mesh mesh = refObject.GetComponent<MeshFilter>().mesh;
			
			if (mesh!=null)
			{
				gameObject.GetComponent<MeshFilter>().mesh = mesh;
			}
		}
		
		//Copy material refs
		if (renderer!=null)
		{
			renderer.material.mainTexture = refObject.renderer.material.mainTexture;//Copy the texture
		}
	}
}
