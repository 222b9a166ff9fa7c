using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it only exposes a list of materials in the inspector.
/// </summary>
public class DummyShaderList : MonoBehaviour {
	
	public Material[] m_materials;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
