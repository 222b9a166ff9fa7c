using UnityEngine;
using System.Collections;

/// <summary>
/// Holds one index into m_atmosphereList as current and one as wanted. Update blends sky, water,
/// lights and music from current to wanted over mTransitionTime. Settling then makes the wanted one
/// current and rebuilds its background objects.
/// </summary>
public class AtmosphereControllerScript : MonoBehaviour
{	
	public float mTransitionTime = 1.0f;
	public string m_effectLightName;
	public string m_mainLightName = "Directional light";
	public Atmosphere[] m_atmosphereList;
	
	
	
	private float m_timeInCurrentState;
	
	private int m_currentAtmosphere;
	private int m_wantedAtmosphere;
	
	//Handling music transition via use of 2 audio sources that can fade between each other
	private int m_currentAudioSource;
	/// <summary>
	/// This object needs two AudioSource components; indices 0 and 1 take turns as the playing
	/// track and the incoming one.
	/// </summary>
	private int m_nextAudioSource=1;
	
	private Light m_mainLight;
	private Light m_effectLight;
	private GameObject m_waterPlane;
	
	private IncidentalManagerScript m_incidentalManager;
	
	private bool m_firstAtmopshere = true;
	private bool m_changeMusic = true;
	
	private float m_masterVolumeFraction = 1.0f;
	
	
	private AtmosphereType mMissedAtmosphereType = AtmosphereType.Unused;
	

	enum State
	{
		Transitioning,
		Settled
	};
	
	private State m_state;
	private ArrayList m_currentBackgroundObjects = new ArrayList();
	
	
	
	// Use this for initialization
	void Start () 
	{
		SetMasterVolumeFraction(GameDataScript.GetInstance().GetMusicVolumePercentage());
		
		m_incidentalManager = FindObjectOfType(typeof(IncidentalManagerScript)) as IncidentalManagerScript;
		
		//Any use of searching for object by tag is quite slow, so avoid wherever possible. We do it just once when loading
		//only because we need this for colour lerping and don't want to popup when the water changes colour
		m_waterPlane = GameObject.FindWithTag("Water");
		
		GameObject mainLight = GameObject.Find(m_mainLightName);
		if(mainLight != null) {
			m_mainLight = mainLight.light;
		}
		GameObject effectLight = GameObject.Find(m_effectLightName);
		if(effectLight != null) {
			m_effectLight = effectLight.light;
		}
		
		//Some initialisation
		m_timeInCurrentState = 10.0f;
			
		//Instantly set up colours etc on the first level
		Camera.mainCamera.backgroundColor = GetCurrentAtmosphere().m_skyColour;
		if(m_mainLight != null) {
			m_mainLight.intensity = GetCurrentAtmosphere().m_lightIntensity;
		}
		
		if(m_effectLight != null) {
			m_effectLight.intensity = GetCurrentAtmosphere().m_effectLightIntensity;
		}
		
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_timeInCurrentState += Time.deltaTime;
		
		switch(m_state)
		{
		case State.Settled:
			if(mMissedAtmosphereType != AtmosphereType.Unused)
			{
				mMissedAtmosphereType = AtmosphereType.Unused;
				SetAtmosphereType(mMissedAtmosphereType);
			}
			break;
		case State.Transitioning:
			//Lerp between two skybox stuff
			float fraction = Mathf.Clamp(m_timeInCurrentState/mTransitionTime, 0.0f, 1.0f);
			Camera.mainCamera.backgroundColor = Color.Lerp(GetCurrentAtmosphere().m_skyColour, GetNextAtmosphere().m_skyColour, fraction);
			
			Color waterColour = Color.Lerp(GetCurrentAtmosphere().m_waterColour, GetNextAtmosphere().m_waterColour, fraction);
			waterColour.a = 1.0f; // during lerp, alpha lerps as well, need to set it back to 1 to stop any transparency issues
			if(m_mainLight != null) {
				float lightIntensityLerp = Mathf.Lerp(GetCurrentAtmosphere().m_lightIntensity, GetNextAtmosphere().m_lightIntensity, fraction);			
				m_mainLight.intensity = lightIntensityLerp;
				m_mainLight.color = Color.Lerp(GetCurrentAtmosphere().m_lightColour, GetNextAtmosphere().m_lightColour, fraction);
			}
			
			if(m_effectLight != null) {
				float effectLightIntensityLerp = Mathf.Lerp(GetCurrentAtmosphere().m_effectLightIntensity, GetNextAtmosphere().m_effectLightIntensity, fraction);
				m_effectLight.intensity = effectLightIntensityLerp;
				m_effectLight.color = Color.Lerp(GetCurrentAtmosphere().m_effectLightColour, GetNextAtmosphere().m_effectLightColour, fraction);
			}
			
			
			if(m_waterPlane != null) {
				m_waterPlane.GetComponent<Renderer>().material.color = waterColour;
			}
			
			// Settling swaps the audio indices, so the cross-fade below runs once more with both
			// indices on the incoming source. Its last assignment leaves that source at full
			// master volume.
			if(m_timeInCurrentState > mTransitionTime)
			{
				SetState(State.Settled);			
			}
			
			//Music cross-fade
			if(m_changeMusic)
			{
				AudioSource[] audioSources = GetComponents<AudioSource>();
								
				// If the incoming atmosphere does not cross-fade, the outgoing track is silenced
				// at once rather than faded.
				if(GetNextAtmosphere().m_musicCrossfadesInto) {
					audioSources[m_currentAudioSource].volume = m_masterVolumeFraction * (1.0f-fraction);
				} else {					
					audioSources[m_currentAudioSource].volume = 0.0f;
				}
				
				audioSources[m_nextAudioSource].volume = m_masterVolumeFraction * fraction;
			}
			
			
			break;
		}
	}
	
	void SetState(State state)
	{
		switch(state)
		{
		case State.Settled:
			// Only here does the wanted atmosphere become current, so every GetCurrentAtmosphere
			// call below reads the new one.
			m_currentAtmosphere = m_wantedAtmosphere;

			m_currentBackgroundObjects.Clear();

			//Attempt to create some incidental stuff
			m_incidentalManager.TryBeginIncidentalTime(GetCurrentAtmosphere().m_incidentalCollection);
			
			//create background things
			
			//delete old
			GameObject[] objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach(GameObject sceneObject in objects) {
				// Matches the suffix appended at creation below; any other object whose name
				// contains this text is destroyed as well.
				if(sceneObject.name.Contains("[atmosphereObject]"))
				{
					Destroy(sceneObject);
				}
			}
			
			//create objects
			foreach(BackgroundObjectLibraryScript.BackgroundObjectData backgroundObject in GetCurrentAtmosphere().m_backgroundPrefabs)
			{
				GameObject instance = (GameObject)Instantiate(backgroundObject.backgroundObject);
				if(backgroundObject.markerObject!=null) {
					instance.transform.position = backgroundObject.markerObject.transform.position;
				}
				//Some atmosphere specific additional stuff here. Do it as optional arguments if more is needed?
				ParticleEmitter particleEmitter = instance.GetComponent<ParticleEmitter>();
				if(particleEmitter!=null)
				{
					// Only x takes the wind value; y and z keep the prefab's own world velocity.
					Vector3 worldVelocity = particleEmitter.worldVelocity;
					worldVelocity.x = GetCurrentAtmosphere().m_windVelocity.x;
					particleEmitter.worldVelocity = worldVelocity;
				}
				
				//Mark this object so we can delete it later
				instance.name += "[atmosphereObject]";
				m_currentBackgroundObjects.Add(instance);
			}			
			
			//Handle changing music
			if(m_changeMusic)
			{
				AudioSource[] audioSources = GetComponents<AudioSource>();
				//Stop playing this audio source and atmosphere
				audioSources[m_currentAudioSource].Stop();
				
				//Swap current to 'new' audio source
				m_currentAudioSource = m_nextAudioSource;
				audioSources[m_nextAudioSource].volume = m_masterVolumeFraction;
			}
			
			break;
		case State.Transitioning:			
			//Handle changing music
			
			

			m_nextAudioSource = (m_currentAudioSource+1)%2;
			
			AudioSource[] transitionAudioSources = GetComponents<AudioSource>();
			
			// A missing clip on either side always counts as a music change.
			if (GetCurrentAtmosphere().m_backgroundMusic == null || GetNextAtmosphere().m_backgroundMusic == null) 
			{
				m_changeMusic = true;
			} 
			else 
			{
				//If not first atmosphere, we want to compare currently playing with wanted, and if something is different, play bg music
				m_changeMusic = GetCurrentAtmosphere().m_backgroundMusic.name != GetNextAtmosphere().m_backgroundMusic.name || m_firstAtmopshere;			
			}
			
			// The steal flag on either side leaves the playing track untouched for this
			// transition.
			if(GetCurrentAtmosphere().m_stealPreviousMusic || GetNextAtmosphere().m_stealPreviousMusic)
			{
				m_changeMusic = false;
			}
			
			if(m_changeMusic)
			{
				transitionAudioSources[m_nextAudioSource].clip = GetNextAtmosphere().m_backgroundMusic;
				transitionAudioSources[m_nextAudioSource].volume = 0.0f;
				transitionAudioSources[m_nextAudioSource].Play();
			}
			
			// This writes into the next atmosphere's own fields, so the copied values stay in
			// m_atmosphereList for any later transition into it.
			if(GetNextAtmosphere().m_stealPreviousAtmosphereLighting) {
				GetNextAtmosphere().m_effectLightColour = GetCurrentAtmosphere().m_effectLightColour;
				GetNextAtmosphere().m_effectLightIntensity = GetCurrentAtmosphere().m_effectLightIntensity;
				GetNextAtmosphere().m_lightColour = GetCurrentAtmosphere().m_lightColour;
				GetNextAtmosphere().m_lightIntensity = GetCurrentAtmosphere().m_lightIntensity;
				GetNextAtmosphere().m_skyColour = GetCurrentAtmosphere().m_skyColour;
				GetNextAtmosphere().m_waterColour = GetCurrentAtmosphere().m_waterColour;
			}
			
			//transitioning, so particles die off
			foreach(GameObject gameObject in m_currentBackgroundObjects)
			{
				ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();
				if(particleSystem != null)
				{
					// Stronger gravity pulls existing particles away, and zero start lifetime
					// stops new ones appearing before the objects are destroyed on settling.
					particleSystem.gravityModifier = 3;
					particleSystem.startLifetime = 0;
				}
			}
			break;
		}
		// Every state change restarts the elapsed-time clock that drives the fraction.
		m_state = state;
		m_timeInCurrentState = 0.0f;
	}
	
	public Atmosphere GetCurrentAtmosphere()
	{
		return m_atmosphereList[m_currentAtmosphere];
	}
	
	private Atmosphere GetNextAtmosphere()
	{
		return m_atmosphereList[m_wantedAtmosphere];
	}
	
	public bool GetIsTransitioning()
	{
		return (m_state == State.Transitioning);
	}
	
	public Vector3 GetWindVelocity()
	{
		return GetCurrentAtmosphere().m_windVelocity;
	}
	
	public void SetMasterVolumeFraction(int volumeFraction)
	{
		// Takes a percentage. For example, 75 gives 0.75; dividing by 100.0f avoids integer
		// truncation.
		m_masterVolumeFraction = volumeFraction/100.0f;
		
		// While transitioning, Update rewrites both volumes every frame, so they are set here only
		// once settled.
		if(m_state == State.Settled)
		{
			AudioSource[] audioSources = GetComponents<AudioSource>();
			
			audioSources[m_nextAudioSource].volume = 0.0f;
			audioSources[m_currentAudioSource].volume = m_masterVolumeFraction;
		}
	}
	
	/// Sets an atmosphereType
	/// The atmosphere that will be become current as soon as possible
	public void SetAtmosphereType(AtmosphereType atmosphereType)
	{
		// If no atmosphere has this type, the wanted index stays as it was and no transition
		// starts.
		int atmosphereIndex = 0;
		foreach(Atmosphere atmosphere in m_atmosphereList)
		{
			if(atmosphere.m_atmosphereType == atmosphereType)
			{
				// Asking again for the atmosphere already wanted does not restart the fades.
				// m_firstAtmopshere forces the first request to transition.
				if(!m_firstAtmopshere && atmosphereType == GetNextAtmosphere().m_atmosphereType)
				{
					//if we are transitioning TO the atmosphere we want, then don't restart 
					//transition, keep music transitioning etc
					m_wantedAtmosphere = atmosphereIndex;
				}
				else
				{
					m_wantedAtmosphere = atmosphereIndex;
					SetState(State.Transitioning);
				}
							
				break;
			}
			atmosphereIndex++;
		}
		
		//Insert background objects in to background manager to get out of i.e. the level
		
		BackgroundManagerScript background = FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
		if(background != null)
		{
			// This runs even when no type matched, and then adds the sets of the atmosphere wanted
			// before.
			foreach(string backgroundSetName in GetNextAtmosphere().m_backgroundObjectSetList)
			{
				background.AddSet(backgroundSetName);
			}			
		}
		
		m_firstAtmopshere = false;
	}
}
