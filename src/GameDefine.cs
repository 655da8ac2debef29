/*
 * Shared constants for the game: draw depths, trash colour ids, pixel-to-unit scale and screen
 * size, dialog activity levels, scene names, stage counts and save keys. It also holds two helpers
 * that convert between a 1-based stage number and its area, floor and door. For normal stages
 * those two helpers are inverses of each other.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ゲームで使用する定義クラス
/// </summary>
public static class GameDefine {

	/// <summary>
	/// Depth values shrink from BACK (500) to FRONT (45). FURNITURE is 0.1 below CHARA, so the two
	/// stay adjacent in the order.
	/// </summary>
	public const float DEPTH_BACK	  = 500.00f;
	public const float DEPTH_BG		  = 300.00f;
	public const float DEPTH_FLOOR	  = 200.00f;
	public const float DEPTH_LINE	  = 100.00f;
	public const float DEPTH_TRASH	  =  80.00f;
	public const float DEPTH_CHARA    =  50.00f;
	public const float DEPTH_FURNITURE =  49.90f;
	public const float DEPTH_FRONT	  =  45.00f;

	// ゴミのゲームIDは色
	public const int TRASH_GAME_ID_RED		= 1;
	public const int TRASH_GAME_ID_BLUE		= 2;
	public const int TRASH_GAME_ID_GREEN	= 3;
	/// <summary>
	/// NUM is 4, one more than the largest colour id (3), so ids 1 to 3 can index an array of that
	/// length directly.
	/// </summary>
	public const int TRASH_GAME_ID_NUM		= 4;

	public const float PX_TO_UNIT    = 0.01f;
	public const int   TILE_PX_X	 = 64;
	public const int   TILE_PX_Y	 = 64;
	/// <summary>
	/// Width is ten 64 px tiles: 64 × 0.01 × 10 = 6.4 units. Height is 960 px × 0.01 = 9.6 units.
	/// </summary>
	public const float SCREEN_WIDTH	 = TILE_PX_X * PX_TO_UNIT * 10;
	public const float SCREEN_HEIGHT = PX_TO_UNIT * 960;

	/// <summary>
	/// Several of these share a value: three use 2 and two use 3. A comparison against the number
	/// cannot tell those dialogs apart.
	/// </summary>
	public const int ActiveAll		  = -1;
	public const int ActiveFotterPanel = 0;
	public const int ActiveOptionDialog = 1;
	public const int ActiveHelpSelectDialog = 2;
	public const int ActiveSNSDialog = 2;
	public const int ActiveHikitugiDialog = 2;
	public const int ActiveTutorialDialog = 3;
	public const int ActiveFacebookTextDialog = 3;
	public const int ActiveSNSResultDialog = 4;

	/// <summary>
	/// Scene names as strings, in the form a by-name scene load takes.
	/// </summary>
	public const string TitleScene        = "TitleScene";
	public const string StageSelectScene  = "StageSelectScene";
	public const string GameScene         = "GameScene";
	public const string EndingScene       = "EndingScene";


	public const int AD_POPUP   = 1;
	public const int AD_BANNER  = 3;

	/// <summary>
	/// エリアあたり個数
	/// </summary>
	public const int AreaNum      = 8;
	/// <summary>
	/// 階あたりの個数
	/// </summary>
	public const int FloorNum     = 2;
	/// <summary>
	/// 部屋あたりの個数
	/// </summary>
	public const int DoorNum      = 4;
	/// <summary>
	/// １ステージあたりの個数
	/// </summary>
	public const int StageNum     = DoorNum * FloorNum;
	
	/// <summary>
	/// ゲーム全体のステージ総数
	/// </summary>
	public const int AllStageNum  = AreaNum * FloorNum * DoorNum;
	
	/// <summary>
	/// 特別ステージ数
	/// </summary>
	public const int SpecialStageNum  = 2;
	
	/// <summary>
	/// 特別ステージ
	/// </summary>
	public const int AllSpecialStageNum  = 10;

	// SNSインセンティブ獲得スパン
	public const  string SNSIncentive			= "sns_incentive_time";
	public const  string SNSIncentiveRest		= "sns_incentive_rest";
	public const  string SNSIncentiveWaitTime	= "sns_incentive_waittime";

	public const  string AndroidFacebookComment = "android_facebook_comment";

	public const int	 SNSIncentiveNum		= 10;

	public const string KeyCount		    = "key_count";
	public const string AreaOpen		    = "area_open";
	public const string StageClear		    = "stage_clear";
	public const string SpecialStageOpen    = "special_stage_open";
	/// <summary>
	/// これからプレイ/再プレイするstage
	/// </summary>
	public const string CurrentStageIndex   = "current_stage_index";
	public const string AutoScroll		    = "auto_scroll";
	public const string CurrentResult	    = "current_result";

	/// <summary>
	/// エリアごとのステージに進むために必要な数
	/// </summary>
	public readonly static int[] AreaKeyCounts = new int[] { 0, 5, 10, 15, 20, 30, 40, 50, 99 };

	public const string ScreenShotFile = "screenshot";
	public const string LogoFile       = "title";

	/// <summary>
	/// Composite format strings: the stage messages take a stage ({0}) and a name ({1}), and the
	/// share message takes one value.
	/// </summary>
	public const string TwitterCommentFailed = "ステージ{0}「{1}」失敗!";
	public const string TwitterCommentSuccess = "ステージ{0}「{1}」クリア!";
	public const string TwitterCommentShare = "エリア{0}まで解放!";
	public const string SNSURL = "https://studio.example/product/roomsweeper/";

	public const float OpenURLDelay = 0.2f;

	/// <summary>
	/// ステージインデックスを階層毎にコンバート
	/// </summary>
	/// <param name="stage"></param>
	/// <param name="area"></param>
	/// <param name="floor"></param>
	/// <param name="door"></param>
	public static void ConvertStageIndex(int stage, ref int area, ref int floor, ref int door) {
		// Stages are 1-based. Numbers 1 to 64 (8 × 2 × 4) split into area, floor and door. The
		// integer division happens before the float cast, so Mathf.Floor changes nothing. For
		// example, stage 14 gives 13 / 8 = area 1, (13 - 8) / 4 = floor 1 and 13 % 4 = door 1.
		// Stage 0 yields door -1.
		if (stage <= AllStageNum) { 
			area		= (int)Mathf.Floor((float)((stage - 1) / AreaNum));
			floor		= (int)Mathf.Floor((float)(((stage - 1) - (area * AreaNum)) / DoorNum));
			door		= (stage - 1) % DoorNum;
		}
		else {
			// かくれ部屋
			area	= (int)(stage - AllStageNum - 1) / SpecialStageNum;
			floor	= 0;
			door	= 0;
		}
	}

	/// <summary>
	/// ステージを階層からインデックスに変換
	/// </summary>
	/// <param name="area"></param>
	/// <param name="floor"></param>
	/// <param name="door"></param>
	public static int StageIndex(int area, int floor, int door) {
		// This inverts the first branch of ConvertStageIndex: area 1, floor 1 and door 1 give 8 +
		// 4 + 1 + 1 = 14.
		return (area * AreaNum) + (floor * DoorNum) + door + 1;
	}
}
