/*
 * Keeps the graphics settings in PlayerPrefs and applies them at startup: the Unity quality level,
 * the frame-rate cap, a UI size class, a dynamic-shadows flag and the global shader LOD. A single
 * persistent instance is reached through Instance. In Awake it restores a complete saved set when
 * there is one, and otherwise picks defaults from a platform version number. Every public setter
 * writes the "reloading" key as 1, makes its change, calls SaveQualityLevel, then writes
 * "reloading" as 0, saving after each write. LoadQualityLevel treats a leftover 1 as an unfinished
 * change and falls back to the lowest settings before it reads the stored values.
 */
using UnityEngine;

public class QualitySetter : MonoBehaviour {

	/// <summary>
	/// Sizes are compared and stepped as the integers 0, 1 and 2, so LowerUISize, IncreaseUISize
	/// and the stored deviceScreenSize key all depend on the order SMALL, MEDIUM, BIG.
	/// </summary>
	public enum DeviceScreenSize
	{
		SMALL,
		MEDIUM,
		BIG
	}
	
	private static QualitySetter _instance;
	/// <summary>
	/// When no instance is registered, this creates a new GameObject with this component.
	/// AddComponent runs Awake, which stores the new component in _instance before the getter
	/// returns it.
	/// </summary>
	public static QualitySetter Instance 
	{
		get {
			if (_instance == null) {
				GameObject go = new GameObject(@"QualitySetter");
				_instance = go.AddComponent<QualitySetter>();
				return _instance;
			} else {
				return _instance;
			}
		}
	}

	/// <summary>
	/// ToggleShaderQuality switches between this value and ShaderLODLowest, and LoadQualityLevel
	/// uses ShaderLODLowest as the floor for a stored shader LOD.
	/// </summary>
	public static readonly int ShaderLODHighest = 1000;

	public static readonly int ShaderLODLowest  = 600;
	
	private int lowQualityLevel 	= 1;
	private int mediumQualityLevel 	= 1;
	private int targetQualityLevel 	= 1;
	
	private int iphone4LowestQualityLevel 	= 2;
	private int iphone4QualityLevel 	= 3;
	private int highQualityLevel 		= 3;
	private int ipadHighestQualityLevel = 4;
	private int ipadQualityLevel 		= 5;
	/// <summary>
	/// Upper bound used by IncreaseQuality and SetQuality.
	/// </summary>
	private int maxQualityLevel 		= 5;
	
	private int qualityLevel;
	
	//local Variables
	private DeviceScreenSize deviceScreenSize;
	
	/// <summary>
	/// Reads the same value as the DynamicShadows field and keeps no state of its own.
	/// </summary>
	public bool MetalSupported
	{
	 get { 
			return DynamicShadows; 
			}
	}
	
	public bool DynamicShadows = false;
	
	private int ShaderQuality = ShaderLODLowest;
	

	public UIAtlas MainGUIReferenceAtlas;
	public UIAtlas BuildingsReferenceAtlas;
	public UIAtlas UnitsReferenceAtlas;
	public UIAtlas MarketReferenceAtlas;
	
	public UIAtlas CardGameReferenceAtlas;
	
	private bool __BIG_UI = false;
	
	/// <summary>
	/// Unity does not serialize this field, so the six labels always come from this initializer.
	/// </summary>
	[System.NonSerialized]
	public string[] SettingsName = 
	{
		"Ultra high",
		"High",
		"Medium",
		"Low",
		"Low (better power consumption)",
		"No effects (better power consumption)"
	};
	
	/// <summary>
	/// Each of these path getters returns the same Resources path whichever value __BIG_UI holds,
	/// and Awake loads an atlas prefab from that path.
	/// </summary>
	private string getATLAS_CARD_GAMEReferencePath()
	{
		return __BIG_UI ? "GUI/ReferenceAtlasCardGame" : "GUI/ReferenceAtlasCardGame";
	}

	private string getATLAS_MARKETReferencePath()
	{
		return __BIG_UI ? "GUI/ReferenceAtlasMarket" : "GUI/ReferenceAtlasMarket";
	}
	
	private string getATLAS_UNITSReferencePath()
	{
		return __BIG_UI ? "GUI/ReferenceAtlasUnits" : "GUI/ReferenceAtlasUnits";
	}
	
	private string getATLAS_BUILDINGSReferencePath()
	{
		return __BIG_UI ? "GUI/ReferenceAtlasBuildings" : "GUI/ReferenceAtlasBuildings";
	}
	
	private string getATLAS_MAINReferencePath()
	{
		return __BIG_UI ? "GUI/ReferenceAtlasMainGUI" : "GUI/ReferenceAtlasMainGUI";
	}

	/// <summary>
	/// Reads a static int field through JNI: it finds the class, looks up the field ID with the
	/// given signature, then reads the value, which Awake switches on.
	/// </summary>
	private static int getPlatformVersion()
	{
		System.IntPtr versionClass = AndroidJNI.FindClass("VERSION_CLASS");
		System.IntPtr versionField = AndroidJNI.GetStaticFieldID(versionClass, "VERSION_FIELD", "VERSION_FIELD_SIGNATURE");
		int version = AndroidJNI.GetStaticIntField(versionClass, versionField);
		return version;
	}
	
	/// <summary>
	/// Steps down one level and stops at 0. The new level is saved while the reloading key is still
	/// 1.
	/// </summary>
	public void LowerQuality()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		QualitySettings.SetQualityLevel(Mathf.Max(QualitySettings.GetQualityLevel() - 1, 0));
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public void IncreaseQuality()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// Stops at maxQualityLevel, so a level of 5 stays 5.
		QualitySettings.SetQualityLevel(Mathf.Min(QualitySettings.GetQualityLevel() + 1, maxQualityLevel));
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public void SetQuality(int index)
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// Out-of-range indexes are clamped: 9 becomes 5 and -2 becomes 0.
		int id = Mathf.Clamp(index, 0, maxQualityLevel);
		
		QualitySettings.SetQualityLevel(id);
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public void ToggleShaderQuality()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// Any value below 1000 becomes 1000, and 1000 or more becomes 600. setShaderLOD applies
		// the new value before it is saved.
		ShaderQuality = ShaderQuality >= QualitySetter.ShaderLODHighest ? QualitySetter.ShaderLODLowest : QualitySetter.ShaderLODHighest;
		setShaderLOD(ShaderQuality);
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public int GetShaderQuality()
	{
		return ShaderQuality;
	}
	
	public bool ToggleDynamicShadows()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		DynamicShadows = !DynamicShadows;
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
		
		return DynamicShadows;
	}
	
	public void LowerUISize()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// Going through int stops at SMALL, so lowering from SMALL leaves the size SMALL.
		deviceScreenSize = (DeviceScreenSize)Mathf.Max((int)deviceScreenSize-1,(int)DeviceScreenSize.SMALL);
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public void IncreaseUISize()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		deviceScreenSize = (DeviceScreenSize)Mathf.Min((int)deviceScreenSize+1,(int)DeviceScreenSize.BIG);
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public void SetUISize(DeviceScreenSize id)
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// The value is stored as given and is not checked against the enum range.
		deviceScreenSize = id;
		SaveQualityLevel();
		
		PlayerPrefs.SetInt("reloading", 0);
		PlayerPrefs.Save();
	}
	
	public bool TogglePowerConsumption()
	{
		PlayerPrefs.SetInt("reloading", 1);
		PlayerPrefs.Save();
		
		// Switches between a cap of 30 and -1, and returns true when the cap is now 30.
		if(Application.targetFrameRate == 30)
		{
			Application.targetFrameRate = -1;
			SaveQualityLevel();
			
			PlayerPrefs.SetInt("reloading", 0);
			PlayerPrefs.Save();
			return false;
		}
		else
		{
			Application.targetFrameRate = 30;
			SaveQualityLevel();
			
			PlayerPrefs.SetInt("reloading", 0);
			PlayerPrefs.Save();
			return true;
		}
	}
	
	void Awake() {
		
		// if we already exist, then destroy the new game object
		if ( _instance != null ) {
			Destroy(gameObject);
			return;
		}
		
		// else, set the _instance pointer
		_instance = this;
		
		// The object is kept across scene loads unless it already carries a DontDestroyOnLoad
		// component.
		if( !gameObject.GetComponent<DontDestroyOnLoad>() )
		{
			ToolKit.DontDestroyOnLoad( gameObject );
		}
		
		// BIG is only the starting value. LoadQualityLevel overwrites it when stored settings
		// exist, and of the switch cases below only 18 keeps it.
		deviceScreenSize = DeviceScreenSize.BIG;
		
		// With a complete saved set, Awake stops here. The setShaderLOD call and the atlas
		// replacements below therefore run only when defaults are being created.
		if( LoadQualityLevel() )
		{
			return;
		}
		
		// Each listed version value picks one of the quality fields, and any other value falls
		// through to default.
		int noExtra = getPlatformVersion();
		switch( noExtra )
		{
			case 14:
			{
				QualitySettings.SetQualityLevel(qualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				break;
			}
			case 15:
			{
				QualitySettings.SetQualityLevel(lowQualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				ShaderQuality = ShaderLODHighest;
				break;
			}
				
			case 16:
			case 17:
			{
				QualitySettings.SetQualityLevel(mediumQualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				ShaderQuality = ShaderLODHighest;
				break;
			}
			case 18:
			{
				QualitySettings.SetQualityLevel(iphone4LowestQualityLevel);
				ShaderQuality = ShaderLODHighest;
				break;
			}
			case 19:
			{
				QualitySettings.SetQualityLevel(iphone4QualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				ShaderQuality = ShaderLODHighest;
				break;
			}
			case 20:
			{
				QualitySettings.SetQualityLevel(highQualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				ShaderQuality = ShaderLODHighest;
				break;
			}
			case 21:
			{
				QualitySettings.SetQualityLevel(maxQualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				ShaderQuality = ShaderLODHighest;
				break;
			}
			default:
			{
				QualitySettings.SetQualityLevel(qualityLevel);
				deviceScreenSize = DeviceScreenSize.SMALL;
				break;
			}
		}
		
		// The defaults are saved, then read back through LoadQualityLevel, which applies them and
		// raises a stored shader LOD below 600 to 600.
		Application.targetFrameRate = -1;
		SaveQualityLevel();
		
		LoadQualityLevel();
		
		setShaderLOD(ShaderQuality);
		
		// For each atlas, the prefab loaded from Resources becomes the replacement of the assigned
		// reference atlas. A missing prefab only logs a warning, and an unassigned field is
		// skipped.
		GameObject obj 	 = Resources.Load(this.getATLAS_MAINReferencePath(), typeof(GameObject)) as GameObject;
		if(obj)
		{
			if(MainGUIReferenceAtlas != null)
			{MainGUIReferenceAtlas.replacement = obj.GetComponent<UIAtlas>();}
		}
		else
		{
			Debug.LogWarning("no MAIN UI atlas found");
		}
		
		obj 	 = Resources.Load(this.getATLAS_BUILDINGSReferencePath(), typeof(GameObject)) as GameObject;
		if(obj)
		{
			if(BuildingsReferenceAtlas != null)
			{BuildingsReferenceAtlas.replacement = obj.GetComponent<UIAtlas>();}
		}
		else
		{
			Debug.LogWarning("no BUILDING UI atlas found");
		}
		
		obj 	 = Resources.Load(this.getATLAS_UNITSReferencePath(), typeof(GameObject)) as GameObject;
		if(obj)
		{
			if(UnitsReferenceAtlas != null)
			{UnitsReferenceAtlas.replacement = obj.GetComponent<UIAtlas>();}
		}
		else
		{
			Debug.LogWarning("no UNITS UI atlas found");
		}
		
		obj 	 = Resources.Load(this.getATLAS_MARKETReferencePath(), typeof(GameObject)) as GameObject;
		if(obj)
		{
			if(MarketReferenceAtlas != null)
			{MarketReferenceAtlas.replacement = obj.GetComponent<UIAtlas>();}
		}
		else
		{
			Debug.LogWarning("no MARKET UI atlas found");
		}
		
		obj 	 = Resources.Load(this.getATLAS_CARD_GAMEReferencePath(), typeof(GameObject)) as GameObject;
		if(obj)
		{
			if(CardGameReferenceAtlas != null)
			{CardGameReferenceAtlas.replacement = obj.GetComponent<UIAtlas>();}
		}
		else
		{
			Debug.LogWarning("no CardGame UI atlas found");
		}
	}
	
	/// <summary>
	/// Shader.globalMaximumLOD caps the LOD for every shader, so subshaders whose LOD is above the
	/// value are not used.
	/// </summary>
	private void setShaderLOD(int desiredSceneLOD)
	{
		if (desiredSceneLOD == -1)
		{
			desiredSceneLOD = QualitySettings.GetQualityLevel() >= ShaderLODHighest ? ShaderLODHighest : ShaderLODLowest;
		}
		Debug.Log("SHADER LOD: " + desiredSceneLOD);
		Shader.globalMaximumLOD = desiredSceneLOD;
	}
	
	public int GetQualityLevel()
	{
		return QualitySettings.GetQualityLevel();
	}
	
	public int GetQualityForTargetDevice()
	{
		return targetQualityLevel;
	}
	
	public DeviceScreenSize GetDeviceScreenSize()
	{
		return deviceScreenSize;
	}
	
	public int GetiOSVersion()
	{
		return -1;
	}
	
	/// <summary>
	/// An argument of -1 means use the current value: SaveQualityLevel(2) stores level 2 with the
	/// current frame rate and UI size. The shadow flag and the shader LOD always come from the
	/// fields.
	/// </summary>
	public void SaveQualityLevel( int qualityLevel = -1, int targetFrameRate = -1, int deviceScreenSize = -1 )
	{
		if( qualityLevel 	== -1 ) { qualityLevel 		= QualitySettings.GetQualityLevel(); }
		if( targetFrameRate == -1 ) { targetFrameRate 	= Application.targetFrameRate; }
		if( deviceScreenSize == -1 ) { deviceScreenSize = (int)this.deviceScreenSize; }
		
		PlayerPrefs.SetInt( "qualityLevel",	qualityLevel 	);
		PlayerPrefs.SetInt( "targetFrameRate", targetFrameRate	);
		PlayerPrefs.SetInt( "deviceScreenSize",	deviceScreenSize	);
		PlayerPrefs.SetInt( "dynamicShadows",	System.Convert.ToInt32(DynamicShadows)	);
		PlayerPrefs.SetInt( "desiredSceneLOD",	ShaderQuality	);
		PlayerPrefs.Save();
	}
	
	public bool LoadQualityLevel()
	{
		// A reloading value of 1 here means a setter or an earlier load never reached its closing
		// write of 0. The lowest settings are applied and the flag is cleared, then the method
		// runs again to read any stored values over them.
		if (PlayerPrefs.HasKey("reloading") && PlayerPrefs.GetInt("reloading") == 1)
		{
			QualitySettings.SetQualityLevel(0);
			Application.targetFrameRate = 30;
			deviceScreenSize = DeviceScreenSize.MEDIUM;
			DynamicShadows = false;
			ShaderQuality = ShaderLODLowest;
			
			setShaderLOD(ShaderQuality);
			PlayerPrefs.SetInt("reloading", 0);
			PlayerPrefs.Save();
			return LoadQualityLevel();
		}
		
		// desiredSceneLOD is not required. Without it, ShaderQuality keeps its current value and
		// setShaderLOD is not called.
		if (	PlayerPrefs.HasKey("qualityLevel")
			&&	PlayerPrefs.HasKey("targetFrameRate")
			&&	PlayerPrefs.HasKey("deviceScreenSize")
			&&	PlayerPrefs.HasKey("dynamicShadows")
			)
		{
			
			// The flag stays raised while the stored values are applied, so a failure before it is
			// cleared sends the next load into the fallback branch.
			PlayerPrefs.SetInt("reloading", 1);
			PlayerPrefs.Save();
			
			QualitySettings.SetQualityLevel(	PlayerPrefs.GetInt("qualityLevel")		);
			Application.targetFrameRate = 			PlayerPrefs.GetInt("targetFrameRate");
			deviceScreenSize = (DeviceScreenSize)	PlayerPrefs.GetInt("deviceScreenSize");
			DynamicShadows = System.Convert.ToBoolean(	PlayerPrefs.GetInt("dynamicShadows"));
			
			if( PlayerPrefs.HasKey("desiredSceneLOD") )
			{
				ShaderQuality = PlayerPrefs.GetInt("desiredSceneLOD");
				// A stored LOD below 600 is raised to 600, while values above 1000 are kept as
				// they are.
				if(ShaderQuality < ShaderLODLowest)
				{
					ShaderQuality = ShaderLODLowest;
				}
				setShaderLOD(ShaderQuality);
			}
			
			Debug.Log ( "qualityLevel("+QualitySettings.GetQualityLevel()+"), targetFrameRate("+Application.targetFrameRate+"), deviceScreenSize("+deviceScreenSize.ToString()+"), dynamicShadows("+(DynamicShadows ? "true" : "false")+"), desiredSceneLOD("+ShaderQuality+")" );
			
			PlayerPrefs.SetInt("reloading", 0);
			PlayerPrefs.Save();
			return true;
		}
		// False means at least one required key is missing, which sends Awake on to its
		// version-based defaults.
		return false;
	}
}
