/*
 * Runs the title screen. Awake locks the frame rate. Start registers every character, trash and
 * trash-box state with the shared FSMManager under string keys, then starts the scene's own
 * TitleSceneInit state. Update drives that scene state machine each frame, OnClick forwards clicks
 * to it, and the camera helpers follow the second character. CreateRoute lays out a fixed demo
 * path for one character across the tile map, marks each tile on it and scatters trash along it.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;
using SolsaVex;
using BrateNor;

namespace Game.Scene
{
	public class TitleScene : BaseScene {

	    const int ROUTE_LENGTH = 10;

		public SceneFSMManager< TitleScene > FSM;

		public UILabel vertionLabel;
		public GameObject buttons;
		public GameObject debugMenu;
		public GameObject exitDialog;
		public GameObject loadingSprite;
		public GameObject bgmButton;
		public GameObject seButton;
		public ToggleButton startButton;
        public GameObject[] rooms = new GameObject[3];

		public int step = 0;
		float time;

		float add_ave;
		float charaPositionLog;

		#region TitleProductionParam
		/// <summary>
		/// Each row is one character: the first RIGHT run, then the tiles added to ROUTE_LENGTH on
		/// the two later RIGHT runs; every row sums to 10, so each route moves 30 tiles right in
		/// total.
		/// </summary>
		static readonly int[ , ] ADDS = new int [ 3, 3 ]{
		    { 3, 7, 0 }, { 3, 5, 2 }, { 3, 3, 4 },
		};

		/// <summary>
		/// Direction of each run in CreateRoute, paired by position with its counts array.
		/// </summary>
		static readonly int[] DIRS = new int [ 5 ]{
		    Dir.RIGHT,
		    Dir.UP,
		    Dir.RIGHT,
		    Dir.DOWN,
		    Dir.RIGHT
		};
		#endregion TitleProductionParam


		void Awake() {
			Application.targetFrameRate = 30;
            // captureFramerate makes Time.deltaTime advance by a fixed 1/30 second per frame,
            // whatever the real frame time.
            Time.captureFramerate = 30;

			// Create GameData 
			GameData.DebugCreate ();
		}

		void Start() {
		    SoundWrapper.Instance.SetBGMVolume(1.0f);

			if ( Debug.isDebugBuild == true ) {
				Debug.Log ("DebugMenu ON");
				debugMenu.SetActive( true );
			}

			vertionLabel.text = Garvevik.Native.GetAppVersion();

			GameObject kamcord = GameObject.Find("KamcordMenu");
		    if (kamcord != null) kamcord.SetActive(false);

			exitDialog.SetActive( false );

			// These keys must match the strings later passed to FSMManager.ChangeState, such as
			// chara_walk_init.
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaInitFSM>( "chara_init", new CharaInitFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaIdleFSM>( "chara_idle", new CharaIdleFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaWalkInitFSM>( "chara_walk_init", new CharaWalkInitFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaWalkFSM>( "chara_walk", new CharaWalkFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaTitleWalkFSM>( "chara_title_walk", new CharaTitleWalkFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaWalkEndFSM>( "chara_walk_end", new CharaWalkEndFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaFinishFSM>( "chara_finish", new CharaFinishFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaIntegrateFSM>( "chara_integrate", new CharaIntegrateFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaIntegrateSubFSM>( "chara_integrate_sub", new CharaIntegrateSubFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<CharaTrashBoxFSM>( "chara_trash_box", new CharaTrashBoxFSM() );

			SingletonBehaviour< FSMManager >.Instance.AddState<TrashInitFSM>( "trash_init", new TrashInitFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashIdleFSM>( "trash_idle", new TrashIdleFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashSplitFSM>( "trash_split", new TrashSplitFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashCleanFSM>( "trash_clean", new TrashCleanFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashDustFSM>( "trash_dust", new TrashDustFSM() );

			SingletonBehaviour< FSMManager >.Instance.AddState<TrashBoxInitFSM>( "trash_box_init", new TrashBoxInitFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashBoxIdleFSM>( "trash_box_idle", new TrashBoxIdleFSM() );
			SingletonBehaviour< FSMManager >.Instance.AddState<TrashBoxOpenFSM>( "trash_box_open", new TrashBoxOpenFSM() );

			this.FSM = new SceneFSMManager< TitleScene >( this );
			this.FSM.RegisterState( "TitleSceneInit", new TitleSceneInitFSM() );
			this.FSM.RegisterState( "TitleSceneIdle", new TitleSceneIdleFSM() );
			this.FSM.ChangeState( "TitleSceneInit" );
		}

		#region Public Methods
		public void OnClick() {
			this.FSM.OnClick ();
		}
		#endregion PublicMethods

		#region MonoBehaviour
		void Update () {
			this.FSM.Update ();

		    Vector3 camera_pos = Camera.main.transform.localPosition;
		    float add = camera_pos.x - this.camera_pos.x;
		    this.camera_pos = camera_pos;
		    time += Time.deltaTime;
		}

		Vector3 camera_pos = new Vector3();
		public List<float> cameraPositions = new List<float>();
		#endregion MonoBehaviour

		#region PrivateMethods
		public void UpdateCamera () {
		    // Index 1 needs at least two characters loaded; an index past the end throws before
		    // the null check is reached.
		    CharaBehaviour chara = SingletonBehaviour< ObjectManager >.Instance.charas[ 1 ];	
		    if( chara == null ) return;
		    Camera.main.transform.localPosition = new Vector3( chara.GetDrawPosition().x, 3.2f, -10.0f );
		}

		public static void ResetCamera () {
		    CharaBehaviour chara = SingletonBehaviour< ObjectManager >.Instance.charas[ 1 ];	
		    if( chara == null ) return;
		    Camera.main.transform.localPosition = new Vector3( chara.GetDrawPosition().x, 3.2f, -10.0f );
		}

		// キャラの初期ルートを作る
		public static void CreateRoute ( int chara_index ) {
		    // chara_index must be 0 to 2, the rows of ADDS and the entries of tex_key. For index 0
		    // the runs are 3 right, 3 up, 17 right, 3 down and 10 right: 36 steps, so list holds
		    // 37 positions starting at (9, 2).
		    List< Vector3 > list = new List< Vector3 >();
		    int[] counts;
		    
		    counts = new int [] {
		        ADDS[ chara_index, 0 ],
		        3,
		        TitleScene.ROUTE_LENGTH + ADDS[ chara_index, 1],
		        3,
		        TitleScene.ROUTE_LENGTH + ADDS[ chara_index, 2],
		    };

		    Vector3 pos;
		    
		    // Each character starts one column further right and one lower in y than the one
		    // before, so the three routes run in parallel lanes.
		    pos = new Vector3 ( 9 + chara_index, 2 - chara_index, 0 );
		    list.Add ( pos );
		    
		    // 最初の進み方
		    for ( int dir_num = 0; dir_num < TitleScene.DIRS.Length; dir_num++ ) {
		        for ( int count = counts[ dir_num ], counter = 0; counter < count; counter++ ) {
		            list.Add( new Vector3( 
		                list[ list.Count - 1 ].x + Dir.GetDir2Vector( TitleScene.DIRS[ dir_num ] ).x,
		                list[ list.Count - 1 ].y + Dir.GetDir2Vector( TitleScene.DIRS[ dir_num ] ).y,
		                list[ list.Count - 1 ].z
		            ) );
		        }   
		    }
		    
		    // キャラを取得
		    CharaBehaviour chara = SingletonBehaviour< ObjectManager >.Instance.charas[ chara_index ];	
		    Tile tile = SingletonBehaviour< TileManager >.Instance.GetTile( pos );
		    
		    // 初期タイルの設定
		    RouteInfo info = tile.GetEmptyRouteInfo( false );
		    info.chara = chara;
		    info.flag.Add( 11 );
		    info.from = Dir.LEFT;
		    
		    // キャラの位置調整
		    chara.SetPosition( new Vector3( tile.GetPosition().x - 0.5f , tile.GetPosition().y , 50 + tile.GetPosition().y * 0.5f ) );
		    
		    // ゴミを配置
		    List<int> dust_in = new List<int>();
		    // Two random step indices come from SolsaVex.Math.Rand between 20 and list.Count - 2.
		    // If both draws match, only one trash is created, because the check below uses
		    // Contains.
		    dust_in.Add( SolsaVex.Math.Rand( 20, list.Count - 2) );
		    dust_in.Add( SolsaVex.Math.Rand( 20, list.Count - 2 ) );
		    // Each pass links position count to count + 1. The from tile's info gets the move
		    // direction and loses FRONT, and the to tile gets a new info entered from the opposite
		    // side and is dirtied. On the first pass GetWorkingRouteInfo must find the info just
		    // given to this character on the start tile.
		    for ( int count = 0; count < list.Count - 1; count++ ) {
		        // 次の移動方向を決定
		        Tile from = SingletonBehaviour< TileManager >.Instance.GetTile( list[ count ] );
		        Tile to = SingletonBehaviour< TileManager >.Instance.GetTile( list[ count + 1 ] );
		        int dir = Dir.GetTileDir( from, to );
		        
		        // タイルの移動方向を設定する
		        RouteInfo info_from = from.GetWorkingRouteInfo( chara );
		        Debug.Assert( info_from != null );
		        if ( count == 0 ) {
		            info_from.from = Dir.LEFT;
		        }
		        info_from.to = dir;
		        info_from.flag.Remove( RouteInfo.Flag.FRONT );
		        
		        // 移動先のタイルにルート情報を入れる
		        RouteInfo info_to = to.GetEmptyRouteInfo( false );
		        info_to.chara = chara;
		        info_to.flag.Add( 10 );
		        info_to.from = Dir.GetRevDir( dir );
		        info_to.tile.Dust();
		        // Only the from side is added, so the final tile's info never enters routeInfos.
		        chara.routeInfos.Add( info_from );
		        
		        // ゴミを配置する
		        if ( dust_in.Contains( count ) ) {
		            string[] tex_key = new string[] { "TrashGreen", "TrashBlue", "TrashRed" };
		            TrashBehaviour trash  = SingletonBehaviour< ObjectManager >.Instance.CreateTrash( from, tex_key[ chara_index ] );
		            // gameId runs opposite to chara_index, so 0 gives 3, 1 gives 2 and 2 gives 1,
		            // while the texture key is picked by chara_index.
		            trash.gameId = 3 - chara_index;
		            trash.isTitle = true;
		        }
		    }

			SingletonBehaviour< TileManager >.Instance.deleteAllArea();
			SingletonBehaviour< TileManager >.Instance.deleteAllRoute();

		}

		#endregion PrivateMethods
	}
}
