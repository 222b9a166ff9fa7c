using UnityEngine;

public class DepthBackgroundScript : MonoBehaviour {
	
	public Draw2dQuadScript.RenderQuad m_renderQuad;
	
	// Use this for initialization
	void Start () {
		Draw2dQuadScript draw2dQuadScript = FindObjectOfType(typeof(Draw2dQuadScript)) as Draw2dQuadScript;
		if(draw2dQuadScript != null) {
			// Sized to the whole screen in pixels once at start; later resolution changes do not
			// resize it.
			m_renderQuad.screenPixelRect = new Rect(0, 0, Screen.width, Screen.height);
			draw2dQuadScript.AddQuad(m_renderQuad);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
