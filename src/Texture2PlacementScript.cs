using UnityEngine;

public class Texture2PlacementScript : MonoBehaviour 
{
	public Texture2D texture;
	public float angle;
	
	public Vector2 size = new Vector2 (128,128);
	private Vector2 pos = new Vector2 (0,0);
	private Rect rect;
	private Vector2 pivot;
	
	
	
	// Use this for initialization
	void Start () 
	{
		UpdateSettings ();
	}
	
	/// <summary>
	/// The rect is centred on the local position, so a 128x128 size at (200,100) gives a rect from
	/// (136,36); the pivot is that centre.
	/// </summary>
	void UpdateSettings()
	{
		pos = new Vector2 (transform.localPosition.x, transform.localPosition.y);
		rect = new Rect (pos.x - size.x/2, pos.y - size.y/2, size.x, size.y);	
		pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
	}
   
   void OnGUI() 
   {
   		// Recomputed every GUI pass so moving the transform or changing the size takes effect at
   		// once.
   		UpdateSettings ();
		// Save the current GUI matrix, since we're going to make changes to it.
		Matrix4x4 matrixBackup = GUI.matrix;
		
		// Rotate around pivot
		GUIUtility.RotateAroundPivot( angle, pivot);
		// Drawn under the rotated matrix, which is restored afterwards so later GUI calls are not
		// rotated.
		GUI.DrawTexture(rect, texture);
		// Restore the GUI matrix 
		GUI.matrix = matrixBackup;
	}
}
