/*
 * Boots the framework: the first persistent instance builds a child object for each component that
 * a GarvevikConfig flag switches on. It starts each optional component through
 * IInitializable.Init, sets a static ready flag and then loads the splash scene. After every scene
 * load it re-runs the audio listener check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Garvevik;

public class GarvevikSystem : SingletonMonoBehaviour<GarvevikSystem>  {
	public GameObject PrefabEventSystem;
	AudioListener audioListener;

	private static bool IsInitialized = false;

	void Awake() {
		DontDestroyOnLoad(gameObject);		

		// The first copy becomes the instance and runs setup. Any later copy destroys itself, so
		// setup runs only once.
		if(instance == null)
		{
			Search();
			Init();
		}
		else
		{
			DestroyObject(gameObject);
		}
	}

	void OnLevelWasLoaded(int level){
		if(audioListener != null){
			CheckAudioListener();
		}
	}

	static void Search () {
	
		instance = FindObjectOfType(typeof(GarvevikSystem)) as GarvevikSystem;
	}
	
	void Init () {

		// The prefab is used only when the scene has no EventSystem. The new one is parented here
		// so it survives scene loads along with this object.
		if(FindObjectOfType(typeof(EventSystem)) == null){
			GameObject event_go = Instantiate (PrefabEventSystem, Vector3.zero, Quaternion.identity) as GameObject;
			event_go.name = "GarvevikEventSystem";
			event_go.transform.parent = transform;
		}

		//	check to use soundmanager
		if(GarvevikConfig.UseSoundManager){
			InitSoundManager();
			InitComponent(GarvevikConfig.ProjectSoundIDName);
		}

		//	check to use SNS share
		if(GarvevikConfig.UseSNSShare){
			InitComponent("SNSShare");
			InitComponent("Native");
		}

		//	create server API relay component
		if(GarvevikConfig.UseServerAPI){
			GameObject go = new GameObject();
			go.transform.parent = transform;
			go.name = "Connector";
			// The Connector is created and configured before the project server component is
			// added, because that component's Init fetches the Connector singleton.
			Connector conn = go.gameObject.AddComponent<Connector>();
			conn.SetServerAPIName(GarvevikConfig.serverAPIName);
			conn.SetResourceVersion(GarvevikConfig.resourceVersion);

			InitComponent(GarvevikConfig.ProjectServerAPIName);
		}
		
		//	check to use GameCenter
		if(GarvevikConfig.UseGameCenter){
			InitComponent("GameCenterManager");
		}

		//	check for debug object
		if(GarvevikConfig.UseDebugLog){
			InitComponent("Debug");
		}
		
		//	check use batterytListener
		if(GarvevikConfig.UseBatteryListener){
			InitComponent("BatteryListener");
		}

		// This flag is set once all components are built and before the splash scene load is
		// requested, and IsReady reports it.
		IsInitialized = true;
		
		if(GarvevikConfig.UseSplashScene && GarvevikConfig.SplashScene != GarvevikSplash.None){
			Application.LoadLevel(GarvevikConfig.SplashScene.ToString());
		}

	}

	void InitSoundManager () {
		GameObject go = new GameObject();
		go.transform.parent = transform;
		go.name = "SoundManager";
		
		go.gameObject.AddComponent<SoundManager>();
		audioListener = go.gameObject.AddComponent<AudioListener>();
		
		CheckAudioListener();
		
		go.AddComponent<MuteModeListener>();
	}

	void CheckAudioListener(){
		bool enable = true;
		AudioListener[] listeners = FindObjectsOfType<AudioListener>();
		// The count includes every enabled listener, this object's own among them. Ours is turned
		// off only when two or more are enabled, for example ours plus a scene camera's, and is
		// turned on otherwise.
		if(listeners.Length > 1){
			int enabledCount = 0;
			foreach(AudioListener a in listeners){
				if(a.enabled){
					enabledCount ++;
				}
			}

			if(enabledCount > 1){
				enable = false;
			}
		}

		audioListener.enabled = enable;
	}

	void InitComponent (string componentTypeName) {
		
		if(string.IsNullOrEmpty(componentTypeName)){
			return;
		}

		GameObject go = new GameObject();
		go.transform.parent = transform;
		go.name = componentTypeName;
		
		// AddComponent(string) finds the type by its name. That type must implement
		// IInitializable, because Init is called on the result of the cast.
		IInitializable comp = go.gameObject.AddComponent(componentTypeName) as IInitializable;
		comp.Init();
	}

	public void SetAndroidBackKeyAction(AndroidBackKeyEvent.AndroidBackKeyCallback c){
		if(gameObject.GetComponent<AndroidBackKeyEvent>() == null){
			gameObject.AddComponent<AndroidBackKeyEvent>().Init(c);
		}else{
			gameObject.GetComponent<AndroidBackKeyEvent>().Init(c);
		}
	}
	
	public static bool IsReady()
	{
		return IsInitialized;
	}
}
