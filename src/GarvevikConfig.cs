using UnityEngine;

public class GarvevikConfig{

	/// <summary>
	/// GarvevikSplashのテクスチャSET
	/// </summary>
	public static GarvevikSplash SplashScene = GarvevikSplash.Splash4_White_v;

	/// <summary>
	/// サーバーAPIを使うか？
	/// </summary>
	public static bool UseServerAPI;

	/// <summary>
	/// プロジェクト側に実装されたサーバAPIリレー用ComponentのClass名
	/// </summary>
	public static string ProjectServerAPIName;
	
	/// <summary>
	/// ChogeからアクセスするドメインのAPI名
	/// </summary>
	public static string serverAPIName;

	/// <summary>
	/// リソース・アセットバンドルのバージョン
	/// </summary>
	public static string resourceVersion;

	/// <summary>
	/// サウンドクラスを使うかどうか
	/// </summary>
	public static bool UseSoundManager;

	/// <summary>
	/// プロジェクト側に実装されたサウンドクラスのClass名
	/// </summary>
	public static string ProjectSoundIDName;

	/// <summary>
	/// GameCenteマネージャを使うかどうか
	/// </summary>
	public static bool UseGameCenter;
	
	/// <summary>
	/// SNSシェアユーモジュールを使うかどうか
	/// </summary>
	public static bool UseSNSShare;
	
	/// <summary>
	/// ChogeのDebugComponentを追加するか
	/// </summary>
	public static bool UseDebugLog;
	
	/// <summary>
	/// ChogeのBatteryListenerComponentを追加するか
	/// </summary>
	public static bool UseBatteryListener;
	
	/// <summary>
	/// SplashSceneを使うか？ 使わない場合は、ConfigのシーンSETもダッシュボード側にSETしておく
	/// </summary>
	public static bool UseSplashScene;
	
	/// <summary>
	/// SplashSceneを使わない場合は、TitleSceneNameを文字列でシーン名指定
	/// Congif SceneListの登録on/offを間違えないよう
	/// </summary>
	public static string TitleSceneName;
	
	/// <summary>
	/// アプリレビューページのAndroid用ID
	/// </summary>
	public static string AppReviewIDAndroid; 
	
	/// <summary>
	/// アプリレビューページのiOS用ID
	/// </summary>
	public static string AppReviewIDiOS; 

}
