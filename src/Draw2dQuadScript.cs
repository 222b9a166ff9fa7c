/*
 * Draws a list of textured, optionally rotated quads with GL immediate mode after this camera has
 * rendered. Callers register RenderQuad entries with AddQuad and remove them with RemoveQuad.
 * Entries are held by reference, so changing a registered entry's fields changes what the next
 * OnPostRender draws. Each quad's pixel rectangle becomes four corners, which are rotated about
 * the centre, scaled to 0..1 screen space, flipped vertically, offset by the GameObject's position
 * and drawn with the shared material.
 */
using System;
using System.Collections;
using UnityEngine;

public class Draw2dQuadScript : MonoBehaviour
{
    [Serializable]
    public class RenderQuad
    {
        public Rect screenPixelRect = new Rect();
        /// <summary>
        /// Given in degrees; OnPostRender converts it to radians and skips rotation when it is
        /// zero.
        /// </summary>
        public float angle = 10.0f;
        public Material material;
        public Texture texture;
        public GameObject gameObject;
        public float depth = -1;
    }



    public Material mat;

    private ArrayList m_renderQuadList = new ArrayList();

    void Start() {
        
    }

    public void AddQuad(RenderQuad renderQuad)
    {
        m_renderQuadList.Add(renderQuad);
    }

    public void RemoveQuad(RenderQuad renderQuad)
    {
        m_renderQuadList.Remove(renderQuad);
    }
    
    void OnPostRender()
    {
        // Rotation happens in pixel space before dividing by screen size, so a rotated quad keeps
        // its shape on non-square screens. Example with an 800x600 screen and a rect at x 100, y
        // 50, width 200, height 100, angle 0: p1 becomes (0.125, 1 - 50/600 ≈ 0.917) and p3
        // becomes (0.375, 0.75), so the rect's y is measured down from the top.
        foreach (RenderQuad renderQuad in m_renderQuadList)
        {
            Vector3 p1 = new Vector3(renderQuad.screenPixelRect.x, renderQuad.screenPixelRect.y, 1);
            Vector3 p2 = new Vector3(renderQuad.screenPixelRect.x + renderQuad.screenPixelRect.width, renderQuad.screenPixelRect.y, 1);
            Vector3 p3 = new Vector3(renderQuad.screenPixelRect.x + renderQuad.screenPixelRect.width, renderQuad.screenPixelRect.y + renderQuad.screenPixelRect.height, 1);
            Vector3 p4 = new Vector3(renderQuad.screenPixelRect.x, renderQuad.screenPixelRect.y + renderQuad.screenPixelRect.height, 1);
			
            // The shared material's texture is swapped for each quad before SetPass, so every quad
            // can use a different texture.
            mat.SetTexture("_MainTex", renderQuad.texture);

            if (renderQuad.angle != 0)
            {
                Vector3 origin = new Vector3(renderQuad.screenPixelRect.center.x, renderQuad.screenPixelRect.center.y, 1);

                p1 = MathsScript.Vector3RotateAroundPointXY(p1, origin, renderQuad.angle * Mathf.Deg2Rad);
                p2 = MathsScript.Vector3RotateAroundPointXY(p2, origin, renderQuad.angle * Mathf.Deg2Rad);
                p3 = MathsScript.Vector3RotateAroundPointXY(p3, origin, renderQuad.angle * Mathf.Deg2Rad);
                p4 = MathsScript.Vector3RotateAroundPointXY(p4, origin, renderQuad.angle * Mathf.Deg2Rad);
            }

            // Convert to normalized space
            p1.x = p1.x / Screen.width; p1.y = p1.y / Screen.height;
            p2.x = p2.x / Screen.width; p2.y = p2.y / Screen.height;
            p3.x = p3.x / Screen.width; p3.y = p3.y / Screen.height;
            p4.x = p4.x / Screen.width; p4.y = p4.y / Screen.height;

            // the textures are flipped upside down ... :( / framework nonsense
            p1.y = 1.0f - p1.y;
            p2.y = 1.0f - p2.y;
            p4.y = 1.0f - p4.y;
            p3.y = 1.0f - p3.y;
			
            // Add in offset
            p1 = p1 + renderQuad.gameObject.transform.position;
            p2 = p2 + renderQuad.gameObject.transform.position;
            p3 = p3 + renderQuad.gameObject.transform.position;
            p4 = p4 + renderQuad.gameObject.transform.position;
            
            GL.PushMatrix();
            
            mat.SetPass(0);
            GL.Color(new Color(1, 1, 1, 1));
            GL.LoadOrtho();

            GL.Begin(GL.QUADS);

            GL.TexCoord(new Vector3(0, 0, 0));
            GL.Vertex3(p4.x, p4.y, renderQuad.depth);
            GL.TexCoord(new Vector3(0, 1, 0));
            GL.Vertex3(p1.x, p1.y, renderQuad.depth);
            GL.TexCoord(new Vector3(1, 1, 0));
            GL.Vertex3(p2.x, p2.y, renderQuad.depth);
            GL.TexCoord(new Vector3(1, 0, 0));
            GL.Vertex3(p3.x, p3.y, renderQuad.depth);
            
            GL.End();
            
            GL.PopMatrix();
        }
    }
}
