/*
 * Adapts the game to the device it runs on. In Awake it can switch to the full-screen resolution
 * closest in width to a target. It then takes the first inspector-defined DeviceSettings entry
 * whose OS, model, processor, GPU and screen-size lists all match, falling back to the default
 * options, and reapplies any saved water choice. In Start it places the main camera using the
 * matching aspect-ratio entry. Other scripts read the chosen DeviceOptions through GetOptions on
 * the singleton, which is found in the scene on first request.
 */
using UnityEngine;

public class DeviceManagerScript : MonoBehaviour {
	
	private
	static DeviceManagerScript s_me = null;
	
	/// <summary>
	/// Searches the scene only while nothing is cached, and returns null if no such object exists.
	/// </summary>
	public static DeviceManagerScript GetInstance() {
		if(s_me == null){
			s_me = FindObjectOfType(typeof(DeviceManagerScript)) as DeviceManagerScript;
		}
		
		return s_me;
	}

	[System.Serializable]
	public class RangeMatch{
		public int min;
		public int max;
		
		public bool InRange(int val){
			return MathsScript.IsBetween(val, min, max);
		}
	}
	
	
	[System.Serializable]
	public class ScreenResMatch{
		public RangeMatch width;
		public RangeMatch height;
	}
	
	[System.Serializable]
	public class DeviceSettings {
		/// <summary>
		/// Each list matches by substring through StringInList, and an empty list matches any
		/// device.
		/// </summary>
		public string[] deviceModels;
		public string[] operatingSystems;
		public string[] processorType;
		public string[] gpuType;
		
		public ScreenResMatch[] screenResolutions;

		/// <summary>
		/// Adopted by reference when the entry matches, so SetWaterOption edits this object's tag
		/// array in memory.
		/// </summary>
		public DeviceOptions options;
	}
	
	[System.Serializable]
	public class DeviceOptions {
		public Material useThisWaterMaterial;
		public bool useReflections = true;
		public bool useIncidentals = true;
		public int numParticlesPerEffect = 8;

		public bool useStoneTrails = true;
		public int numTrailParticlesPercentage = 50;
		public bool useStoneAppear = true;

		public string[] backgroundTagsToRemove;
	}

	[System.Serializable]
	public class AspectRatioSettings{
		public float ratioMin;
		public float ratioMax;

		public Vector3 camPosition;
		public Vector3 camRotation;
		public float fov;

	}

	/// <summary>
	/// Checked in order by AdjustCamera, where the last matching range wins.
	/// </summary>
	public AspectRatioSettings[] m_aspectSettings;
	public DeviceOptions m_defaultOptions;


	public bool overrideResolution = true;
	public int resolutionOverrideX;
	public int resolutionOverrideY;

	public DeviceSettings[] m_deviceSettings;

	private DeviceOptions m_currentOptions;
	
	// Use this for initialization
	void Awake () {

		// Runs in Awake so the resolution and options are settled before any Start reads them.
		if(overrideResolution){
			
			int bestWidth = -1;
			int bestHeight = 0;
			int leastDiff = 0;
			// Picks the supported resolution whose width is closest to resolutionOverrideX, and
			// the first one wins a tie. With widths 1024, 1334 and 1920 and a target of 1280, it
			// picks 1334. bestWidth is -1 while none is picked yet.
			foreach(Resolution res in Screen.resolutions){
				int currentDiff = Mathf.Abs( res.width - resolutionOverrideX );
				if(bestWidth == -1 || currentDiff < leastDiff){
					bestWidth = res.width;
					bestHeight = res.height;
					leastDiff = currentDiff;
				}
			}
			if(bestWidth != -1){
				Screen.SetResolution(bestWidth, bestHeight, true);
			}
		}
		
		CacheDeviceSettings();
	}
	// Use this for initialization
	void Start () {
		AdjustCamera();
	}
	
	private void AdjustCamera(){
		AspectRatioSettings foundSettings = null;
		
		float aspect = Camera.main.aspect;
		
		// The loop doesn't break, so with overlapping ranges 1.3–1.8 and 1.7–2.0 an aspect of 1.77
		// picks the second.
		foreach( AspectRatioSettings settings in m_aspectSettings) {			
			if(MathsScript.IsBetween( aspect, settings.ratioMin, settings.ratioMax )){
				foundSettings = settings;
			}
		}
		
		// When no range matches, the camera keeps its scene setup.
		if( foundSettings != null){
			
			Camera.main.fov = foundSettings.fov;
			
			Camera.main.transform.position = foundSettings.camPosition;
			Camera.main.transform.rotation = Quaternion.Euler( foundSettings.camRotation );
		}
	}
	
	private void CacheDeviceSettings(){
		// The default is set first so a device matching no entry still has options; it is shared
		// by reference, not copied.
		m_currentOptions = m_defaultOptions;
		
		string deviceOS = SystemInfo.operatingSystem;
		string deviceProcessor = SystemInfo.processorType;
		string deviceModel = SystemInfo.deviceModel;
		string deviceGPU = SystemInfo.graphicsDeviceName;

		// All five checks must pass, and the first passing entry wins.
		foreach(DeviceSettings setting in m_deviceSettings ){
			if(StringInList(setting.operatingSystems, deviceOS)
			   && StringInList(setting.deviceModels, deviceModel)
			   && StringInList(setting.processorType, deviceProcessor)
			   && StringInList(setting.gpuType, deviceGPU)
			   && ScreenResInList(setting.screenResolutions, Screen.width, Screen.height)){
				m_currentOptions = setting.options;
				break;
			}
		}

		//settings override
		if(PlayerPrefs.GetInt("SetDesiredWater") > 0){
			SetWaterOption(IsWaterOn ());
		}

	}
	
	/// <summary>
	/// An empty list accepts any size; otherwise both width and height must fall in the same
	/// entry's ranges.
	/// </summary>
	public bool ScreenResInList( ScreenResMatch[] list, int width, int height ){
		if(list.Length == 0){
			return true;
		}
		
		
		foreach(ScreenResMatch match in list){
			if(match.width.InRange(width) && match.height.InRange(height)){
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Matches when entry contains any item as a substring, case-sensitive; for example, item "abc"
	/// matches entry "xabcy".
	/// </summary>
	public bool StringInList( string [] list, string entry){
		if(list.Length == 0){
			return true;
		}
		
		foreach(string item in list){
			if(entry.Contains(item)){
				return true;
			}
		}
		
		return false;
	}
	
	public DeviceOptions GetOptions(){
		return m_currentOptions;
	}
	
	public bool IsWaterOn(){
		return PlayerPrefs.GetInt("DesiredWater") > 0;
	}

	/// <summary>
	/// Rewrites tags in place: on=true turns any tag containing "Wateron" into "Wateronlow" and any
	/// containing "Offon" into "Offonhigher", then saves the choice and the flag that makes
	/// CacheDeviceSettings reapply it.
	/// </summary>
	public void SetWaterOption(bool on){
		string waterTag = on?"Wateronlow":"Wateronhigh";
		string offTag = on?"Offonhigher":"Offonlower";
		
		for(int i=0; i<m_currentOptions.backgroundTagsToRemove.Length; i++){
			if(m_currentOptions.backgroundTagsToRemove[i].Contains("Wateron")){
				m_currentOptions.backgroundTagsToRemove[i] = waterTag;
			} else if(m_currentOptions.backgroundTagsToRemove[i].Contains("Offon")){
				m_currentOptions.backgroundTagsToRemove[i] = offTag;
			}
		}
		
		PlayerPrefs.SetInt("SetDesiredWater", 1);
		PlayerPrefs.SetInt("DesiredWater", on?1:0);
		PlayerPrefs.Save();		
	}
}
