using UnityEngine;

/// <summary>
/// One entry of AtmosphereControllerScript.m_atmosphereList, set in the Inspector: the sky, water
/// and light colours, the music, the incidentals, the background objects and sets, and the wind
/// for one AtmosphereType.
/// </summary>
[System.Serializable]
public class Atmosphere
{
	public AtmosphereType m_atmosphereType;
	
	public Color m_skyColour;
	public Color m_waterColour;
	
	public float m_lightIntensity;
	public Color m_lightColour;
	public float m_effectLightIntensity;
	public Color m_effectLightColour;
	
	public AudioClip m_backgroundMusic;
	public bool m_musicCrossfadesInto;
	public bool m_stealPreviousMusic;
	public bool m_stealPreviousAtmosphereLighting;
	
	public string m_incidentalCollection;
	public BackgroundObjectLibraryScript.BackgroundObjectData[] m_backgroundPrefabs;
	public Vector3 m_windVelocity;
	public string[] m_backgroundObjectSetList;
}
