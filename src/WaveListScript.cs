/*
 * Holds the configured waves and looks them up by name. Starting a wave by name applies that
 * wave's atmosphere type through an atmosphere controller, which is found in the scene if none is
 * assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveListScript : MonoBehaviour
{
	public void Start(){
		
	}

	public WaveScript[] m_waveList;
	private ObjectReferenceScript m_referenceList;
	public AtmosphereControllerScript m_atmosphereController;
	
	public void StartWaveByName(string name) {
		
		WaveScript wave = GetWaveByName(name);
		
		if (m_referenceList == null) {
			m_referenceList = FindObjectOfType( typeof( ObjectReferenceScript ) ) as ObjectReferenceScript;
		}
		
		if (m_atmosphereController == null) {
			m_atmosphereController = FindObjectOfType( typeof( AtmosphereControllerScript ) ) as AtmosphereControllerScript;
		}
		
		
		m_atmosphereController.SetAtmosphereType(wave.m_atmosphereType);
	}
	
	/// <summary>
	/// Returns the first wave whose name matches, otherwise the first wave in the list.
	/// </summary>
	public WaveScript GetWaveByName( string name ) {
		
		foreach (WaveScript waveScript in m_waveList) {
			if ( waveScript.m_name == name ) {
				return waveScript;
			}
		}
		
		return m_waveList[0];
	}
	
}
