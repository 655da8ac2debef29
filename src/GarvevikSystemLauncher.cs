/*
 * Copies the inspector settings into the static GarvevikConfig fields and additively loads the
 * GarvevikSystem scene, but only when no GarvevikSystem object exists yet, then removes itself.
 * Awake does the check, the copy and the load in that order, so the config is filled before the
 * scene load begins. Update destroys the launcher on the first frame that no level is loading.
 */
using UnityEngine;

public class GarvevikSystemLauncher : SingletonMonoBehaviour<GarvevikSystemLauncher> {

	[SerializeField]
	public bool UseServerAPI;
	[SerializeField]
	public string ProjectServerAPIName;
	[SerializeField]
	public string serverAPIName;
	[SerializeField]
	public string resourceVersion;

	[SerializeField]
	public bool UseSoundManager;
	[SerializeField]
	public string ProjectSoundIDName;
	[SerializeField]
	public bool UseGameCenter;
	[SerializeField]
	public bool UseSNSShare;
	[SerializeField]
	public bool UseDebugLog;
	[SerializeField]
	public bool UseBatteryListener;
	[SerializeField]
	public bool UseSplashScene;

	[SerializeField]
	public GarvevikSplash SplashScene = GarvevikSplash.Splash4_White_v;

	[SerializeField]
	public string TitleSceneName;
	[SerializeField]
	public string AppReviewIDAndroid;
	[SerializeField]
	public string AppReviewIDiOS;

	void Awake ()
	{	
		// When a GarvevikSystem already exists, both the config copy and the additive load are
		// skipped, so values set earlier stay in place and no second system is loaded.
		if (FindObjectOfType (typeof(GarvevikSystem)) == null) {
			SetSettings ();
			Application.LoadLevelAdditive ("GarvevikSystem");
		}
	}
	
	void Update ()
	{
		if (!Application.isLoadingLevel) {		
			Destroy (gameObject);
		}
	}

	private void SetSettings()
	{
		GarvevikConfig.UseServerAPI = UseServerAPI;
		GarvevikConfig.ProjectServerAPIName = ProjectServerAPIName;
		GarvevikConfig.serverAPIName = serverAPIName;
		GarvevikConfig.resourceVersion = resourceVersion;
		GarvevikConfig.UseSoundManager = UseSoundManager;
		GarvevikConfig.ProjectSoundIDName = ProjectSoundIDName;
		GarvevikConfig.UseGameCenter = UseGameCenter;
		GarvevikConfig.UseSNSShare = UseSNSShare;
		GarvevikConfig.UseDebugLog = UseDebugLog;
		GarvevikConfig.UseBatteryListener = UseBatteryListener;
		GarvevikConfig.UseSplashScene = UseSplashScene;
		GarvevikConfig.SplashScene = SplashScene;
		GarvevikConfig.TitleSceneName = TitleSceneName;
		GarvevikConfig.AppReviewIDAndroid = AppReviewIDAndroid;
		GarvevikConfig.AppReviewIDiOS = AppReviewIDiOS;
	}
}
