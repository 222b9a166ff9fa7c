/*
 * Drives a repeating _WaterTime value from 0 to 1 into every material gathered by
 * RegisterWaterMaterials. Until that method runs, Update changes no material.
 */
using UnityEngine;
using System.Collections;

public class WaterShaderController : MonoBehaviour {
	
	public float m_waterSpeed = 0.15f;
	ArrayList m_waterMats;
	
	private float m_waterTimer;
	
	void Awake() {
		m_waterMats = new ArrayList();
		m_waterTimer = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_waterTimer += Time.deltaTime*m_waterSpeed;
		// The wrap subtracts 1 instead of resetting to 0, so any remainder carries over: 0.98 plus
		// 0.05 gives 0.03.
		if(m_waterTimer >= 1.0f)
		{
			m_waterTimer -= 1.0f;
		}

		foreach(Material mat in m_waterMats) {
			mat.SetFloat("_WaterTime", m_waterTimer);
		}
	}
	
	public void RegisterWaterMaterials() {
		GameObject[] waterObjects = GameObject.FindGameObjectsWithTag("Wateronhigh");
		// Re-registering replaces the previous list and restarts the timer.
		m_waterMats.Clear();
		m_waterTimer = 0.0f;
		DebugLogToScreen.Log("Found "+waterObjects.Length+" water planes, so registering materials.");

		foreach(GameObject go in waterObjects) {
			DebugLogToScreen.Log("Registering material "+go.renderer.material.name);
			m_waterMats.Add(go.renderer.material);
		}
	}
}
