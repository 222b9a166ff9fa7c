using UnityEngine;

/// <summary>
/// Tags a child that is left out, with its whole subtree, when the water reflection of an object
/// is built.
/// </summary>
public class DoNotReflectScript : MonoBehaviour
{
}
