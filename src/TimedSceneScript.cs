using UnityEngine;

public class TimedSceneScript : MonoBehaviour 
{
	public string sceneToLoad;
	public float sceneTime = 0;
	private float m_currentSceneTime = 0;

	// Use this for initialization
	void Start () 
	{
		m_currentSceneTime = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_currentSceneTime += Time.deltaTime;
		// The comparison is strict, so a sceneTime of 0 loads on the first Update with a positive
		// deltaTime. LoadLevel is called again every frame until the scene changes.
		if (m_currentSceneTime > sceneTime) {
			Application.LoadLevel(sceneToLoad);
		}
	}
}
