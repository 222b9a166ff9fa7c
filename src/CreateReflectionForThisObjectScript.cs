/*
 * Builds a mirrored copy of this object for water reflections and ties its lifetime to this
 * object. Start calls CreateObject when createObjectOnStart is set. CreateObject either clones a
 * BadBoat's model whole or rebuilds the hierarchy renderer by renderer through AddChildRenderers,
 * and FixUpShaders then swaps above-water shaders for their reflected counterparts. Each child
 * built during the rebuild is recorded in m_allReflectedObjects, and OnDestroy removes those and
 * the reflection root along with this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateReflectionForThisObjectScript : MonoBehaviour
{
	/// <summary>
	/// Root of the reflection; it stays null until CreateObject builds one, and while it is set,
	/// further CreateObject calls return at once.
	/// </summary>
	private GameObject m_reflection;

	public bool createObjectOnStart = true;

	/// <summary>
	/// Every object AddChildRenderers creates under the reflection root, at any depth; the BadBoat
	/// clone path adds nothing here.
	/// </summary>
	private List<GameObject>	m_allReflectedObjects;

	void Awake()
	{
		// Created in Awake so the list exists before Start, or any outside call to CreateObject,
		// adds to it, and before OnDestroy walks it.
		m_allReflectedObjects = new List<GameObject>();
	}
	
	// Use this for initialization
	void Start ()
	{
		if (createObjectOnStart)
		{
			CreateObject();
		}
	}

	public void OnDestroy()
	{
		// Unity's null comparison treats already destroyed objects as null, so entries removed
		// elsewhere are skipped.
		foreach (GameObject go in m_allReflectedObjects)
		{
			if (go != null)
			{
				Destroy(go);
			}
		}

		m_allReflectedObjects.Clear();
		
		if (m_reflection != null)
		{
			Destroy(m_reflection);
		}
	}

	public GameObject GetReflectedObject()
	{
		return m_reflection;
	}

	/// <summary>
	/// Returns with nothing built when reflections are off in the device options or a reflection
	/// already exists, so repeated calls create at most one reflection.
	/// </summary>
	public void CreateObject()
	{
		if (!DeviceManagerScript.GetInstance().GetOptions().useReflections)
		{
			return;
		}
		if (m_reflection != null)
		{
			return;
		}
		if (CreateReflectionAsNastyBodgeForFrog())
		{
			return;
		}
		// The root takes this object's name plus a suffix, so Boat becomes Boat_reflection, and
		// AddChildRenderers copies this transform's local pose onto it before mirroring the
		// children.
		m_reflection = new GameObject(gameObject.name);
		m_reflection.name = m_reflection.name + "_reflection";
		AddChildRenderers( transform, m_reflection );
		
		// The ReflectedObjectScript is linked to the source object, and the shader swap comes last
		// so it sees every renderer built above.
		ReflectedObjectScript reflectedObjectScript = m_reflection.AddComponent<ReflectedObjectScript>();
		reflectedObjectScript.SetObject(gameObject);

		FixUpShaders();
	}

	/// <summary>
	/// Returns true when it has built the reflection itself, which tells CreateObject to skip the
	/// generic rebuild; an object without a BoatScript of type BadBoat gets false and nothing is
	/// created.
	/// </summary>
	private bool CreateReflectionAsNastyBodgeForFrog()
	{
		// Special case for frog:
		BoatScript boat = GetComponent<BoatScript>();
		
		if (boat != null && boat.m_objectType == ObjectType.BadBoat)
		{
			// Copy complete object from partent:
			m_reflection = Instantiate(boat.model) as GameObject;
			// Instantiate gives the copy a (Clone) suffix, so the name ends up like
			// model(Clone)_reflection.
			m_reflection.name = m_reflection.name + "_reflection";
			
			ReflectedObjectScript reflectedObjectScript = m_reflection.AddComponent<ReflectedObjectScript>();
			reflectedObjectScript.SetObject(gameObject);
			
			FixUpShaders();
			
			// Stop animations:
			Animation[] animations = m_reflection.GetComponentsInChildren<Animation>();
			// The clone carries the model's Animation components, so each one is stopped and kept
			// from autoplaying and no clip starts on the copy by itself.
			foreach (Animation anim in animations)
			{
				anim.playAutomatically = false;
				anim.Stop();
			}

			return true;
		}

		return false;
	}

	private void DisplayAllReflectedObjects()
	{
	}
	
	/// <summary>
	/// Recursively mirrors source into obj, copying only transforms, meshes, renderers and
	/// animation clips, so scripts and colliders never reach the reflection.
	/// </summary>
	private void AddChildRenderers( Transform source, GameObject obj )
	{
		// Copies the source's local pose onto obj; in recursive calls obj has just been parented,
		// so this places it where the source child sits relative to its parent.
		obj.transform.localPosition = source.localPosition;
		obj.transform.localRotation = source.localRotation;
		obj.transform.localScale = source.localScale;
		
		// Children carrying DoNotReflectScript are skipped together with their whole subtree.
		for ( int i = 0; i < source.GetChildCount(); i++ )
		{
			Transform child = source.GetChild(i);
			
			DoNotReflectScript doNotReflectScript = child.GetComponent<DoNotReflectScript>();
			
			if ( doNotReflectScript == null )
			{
				SkinnedMeshRenderer meshRenderer = child.GetComponent<SkinnedMeshRenderer>();
				
				if (meshRenderer != null)
				{
					// A child with a SkinnedMeshRenderer is cloned whole with Instantiate,
					// including its components and children, instead of being rebuilt piece by
					// piece, so recursion stops there.
					GameObject reflectionChild = Instantiate(child.gameObject) as GameObject;
					
					reflectionChild.name = child.name;
					reflectionChild.transform.parent = obj.transform;
					
					// Assigning the parent keeps the clone's world pose, so the source child's
					// local values are written again to place it relative to obj.
					reflectionChild.transform.localPosition = child.localPosition;
					reflectionChild.transform.localRotation = child.localRotation;
					reflectionChild.transform.localScale = child.localScale;
					
					m_allReflectedObjects.Add(reflectionChild);
				}
				else
				{
					// Any other child gets an empty object of the same name, which the recursive
					// call fills with that child's pose, mesh, renderers and animation.
					GameObject reflectionChild = new GameObject(child.name);
					reflectionChild.transform.parent = obj.transform;
					
					m_allReflectedObjects.Add(reflectionChild);
					
					AddChildRenderers( child, reflectionChild );
				}
			}
		}
		
		MeshFilter filter = source.GetComponent<MeshFilter>();
		
		if ( filter != null )
		{
			MeshFilter filterChild = obj.AddComponent<MeshFilter>();
			
			filterChild.mesh = filter.mesh;
		}
		
		MeshRenderer renderer = source.GetComponent<MeshRenderer>();
		
		if ( renderer != null )
		{
			MeshRenderer rendererChild = obj.AddComponent<MeshRenderer>();
			
			rendererChild.renderer.material = renderer.material;
			rendererChild.enabled = true;
		}
		
		SkinnedMeshRenderer skinnedRenderer = source.GetComponent<SkinnedMeshRenderer>();

		if ( skinnedRenderer != null )
		{
			SkinnedMeshRenderer rendererChild = obj.AddComponent<SkinnedMeshRenderer>();
			
			rendererChild.renderer.material = skinnedRenderer.material;
			rendererChild.sharedMesh = skinnedRenderer.sharedMesh;
			// The copy points at the source's bone transforms, so the reflected skinned mesh
			// deforms with the original's bones rather than with bones of its own.
			rendererChild.bones = skinnedRenderer.bones;
			rendererChild.enabled = true;
		}

		Animation anim = source.GetComponent<Animation>();
		
		if (anim != null)
		{
			Animation animChild = obj.AddComponent<Animation>();

			// Each clip on the source is registered on the copy under the clip's name; the
			// autoplay flag, culling type and default clip follow, and Stop leaves nothing playing
			// right after creation.
			foreach (AnimationState state in anim)
			{
				animChild.AddClip(state.clip, state.clip.name);
			}

			animChild.playAutomatically = anim.playAutomatically;
			animChild.cullingType = anim.cullingType;
			animChild.clip = anim.clip;
			animChild.Stop();
		}
	}
	
	private void FixUpShaders()
	{
		// Only MeshRenderers whose material uses one of the listed above-water object or text
		// shaders are changed; any other material is left as it is.
		MeshRenderer[] renderers = m_reflection.GetComponentsInChildren<MeshRenderer>();
		
		foreach (MeshRenderer renderer in renderers)
		{
			bool isObjectShader = renderer.material.shader.name == "Custom/ObjectAboveWaterShader" 
				|| renderer.material.shader.name == "Custom/ObjectAboveWaterWithSpecularShader";
			bool isTextShader = renderer.material.shader.name == "Custom/3D Text Above Water Shader";
			
			if (!isObjectShader && !isTextShader)
			{
				continue;
			}
			
			string shaderName = isObjectShader ? "Custom/ReflectedObjectShader" : "Custom/3D Text Below Water Shader";
			
			// If Shader.Find returns null, the renderer keeps its original material.
			Shader reflectedObjectShader = Shader.Find(shaderName);
			
			if (reflectedObjectShader != null)
			{
				// The new material keeps the main texture, and when both shaders expose _Color,
				// its colour is the source colour passed through MathsScript.DesaturateColour with
				// 0.5.
				Material reflectedObjMaterial = new Material(reflectedObjectShader);
				reflectedObjMaterial.mainTexture = renderer.material.mainTexture;
				
				if (reflectedObjMaterial.HasProperty("_Color") && renderer.material.HasProperty("_Color"))
				{
					reflectedObjMaterial.color = MathsScript.DesaturateColour(renderer.material.color, 0.5f);
				}
				
				renderer.material = reflectedObjMaterial;	
			}
		}
		
		SkinnedMeshRenderer[] skinnedRenderers = m_reflection.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach (SkinnedMeshRenderer renderer in skinnedRenderers)
		{
			// Editing the array that renderer.materials returns has no effect until it is assigned
			// back, which happens once after the loop has handled every slot.
			Material[] materials = renderer.materials;
			
			for (int i = 0; i < materials.Length; ++i)
			{
				Material mat = materials[i];

				bool isTransparent = mat.shader.name == "Custom/ObjectAboveWaterWithTransparencyShader";
				
				if ( mat.shader.name != "Custom/ObjectAboveWaterShader" 
				    && mat.shader.name != "Custom/ObjectAboveWaterWithTransparencyShader"
				    && mat.shader.name != "Custom/ObjectAboveWaterWithSpecularShader" )
				{
					continue;
				}
				
				// The transparent above-water shader maps to the transparent reflected shader and
				// the other two map to ReflectedObjectShader; skinned copies get a desaturated
				// white tint instead of the source colour.
				string replacementShaderName = isTransparent ? "Custom/ReflectedObjectWithTransparencyShader" : "Custom/ReflectedObjectShader";
				Shader reflectedObjectShader = Shader.Find(replacementShaderName);
				
				if (reflectedObjectShader != null)
				{
					Material reflectedObjMaterial = new Material(reflectedObjectShader);
					reflectedObjMaterial.mainTexture = mat.mainTexture;
					reflectedObjMaterial.color = MathsScript.DesaturateColour(Color.white, 0.5f);
					
					materials.SetValue(reflectedObjMaterial, i);
				}
			}
			
			renderer.materials = materials;
		}
	}
}
