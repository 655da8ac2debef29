/*
 * Prepares the ending scene. OnStart queues the prefab, sprite-sheet and ending JSON loads and
 * sets up the sound directories. OnUpdate then does nothing until the resource manager reports
 * that loading has finished. Step 0 builds the tile map and extends each character's route
 * straight to the right. Step 1 starts a half-second fade-in and hands over to EndingSceneIdle,
 * whose first step waits for that fade.
 */
using UnityEngine;
using System.Collections.Generic;

using SolsaVex;
using Game.Scene;
using BrateNor;

public class EndingSceneInitFSM : FSMState<EndingScene> {

	public override void OnStart()
	{
	    string[] prefabs = new string[]
	    {
	        "Prefabs/Objects/Tile",
	        "Prefabs/Objects/RouteSprite",
	        "Prefabs/Objects/AreaSprite",
	        "Prefabs/Objects/Furniture",
	        "Prefabs/NGUI/WalkCounter",
	        "Prefabs/NGUI/DustCounter",
	        "Prefabs/Objects/Red/Red",
	        "Prefabs/Objects/Blue/Blue",
	        "Prefabs/Objects/Green/Green",
	        "Prefabs/Objects/Trash",
	        "Prefabs/Objects/TrashBox",
	        "Prefabs/Objects/TrashBoxGreen/TrashBoxGreen",
	        "Prefabs/Objects/TrashBoxRed/TrashBoxRed",
	        "Prefabs/Objects/TileCleanEffect/TileCleanEffect",
	        "Prefabs/Objects/TileCleanEffect/CleanStarEffect",
	        "Prefabs/Objects/resetButton",
	    };
	    string[] sheets = new string[]
	    {
			"Sprites/LineRed",
			"Sprites/LineBlue",
			"Sprites/LineGreen",
	        "Sprites/FloorWoodSheet",
	        "Sprites/TrashSheet",
	        "Sprites/TrashBoxSheet",
	        "Sprites/Furniture/FurnitureSheet",
	        "Prefabs/Objects/Red/RedSheet",
	        "Prefabs/Objects/Blue/BlueSheet",
	        "Prefabs/Objects/Green/GreenSheet"
	    };
		string[] jsons = new string[] { 
		    "Jsons/Ending"  
		};
		SolsaVex.SingletonBehaviour< SolsaVex.ResourceManager >.Instance.LoadPrefabs( prefabs );
		SolsaVex.SingletonBehaviour< SolsaVex.ResourceManager >.Instance.LoadSpriteSheets( sheets );
		SolsaVex.SingletonBehaviour< SolsaVex.ResourceManager >.Instance.LoadTextAssets( jsons );
		
		SolsaVex.SingletonBehaviour< SoundWrapper >.Instance.Init();
		SolsaVex.SingletonBehaviour< SoundWrapper >.Instance.SetBGMDirectory( "Sounds/BGM" );
		SolsaVex.SingletonBehaviour< SoundWrapper >.Instance.SetSEDirectory( "Sounds/SE" );

		entity.step = 0;
	}

	public override void OnClick( string click_object )
	{
		Debug.Log( "OnClick" );
	}

	public override void OnUpdate()
	{
		if ( SolsaVex.SingletonBehaviour< SolsaVex.ResourceManager >.Instance.IsLoading() ) return;
		switch( entity.step ) {
		case 0:
			init();
			break;
		case 1:
			start();
		    break;
		}
	}
	
    void init() {
        // マップの作成
        SingletonBehaviour< TileManager >.Instance.CreateMapFromTmx( "Ending", true );
        
        // エフェクトマネージャの初期化
        SingletonBehaviour< TileEffectManager >.Instance.Init( 12 );

        // 全キャラを終点まで進める
        foreach ( CharaBehaviour chara in SingletonBehaviour< ObjectManager >.Instance.charas ) {
            int move_count = chara.currentRouteCount;
            Debug.Log( "move_count:" + move_count );
            
            // キャラが居るタイルを取得する
            Tile to = chara.currentTile;
            Debug.Assert( to != null );
            
            // タイルにルート情報を設定する
            RouteInfo to_info = to.GetEmptyRouteInfo( false );
            // The character's own tile gets the route's starting info, entered from the left, and
            // it becomes the first entry in routeInfos.
            to_info.chara = chara;
            to_info.flag.Add( 11 );
            to_info.from = Dir.LEFT;
            chara.routeInfos.Add( to_info );
            
            // 終点までキャラを進める
            while ( to != null ) {
                // 次のタイルと位置を取得する
                int nextToPos = Dir.RIGHT;
                // Each pass steps one tile right, and GetNextTile returning null ends the loop, so
                // the route stops at the last tile reachable to the right.
                Tile from = to;
                to = to.GetNextTile( nextToPos );
                
                // 終点まで来たので終了
                if ( to == null ) break;
                
                // 移動方向を設定する
                RouteInfo from_info = from.GetWorkingRouteInfo( chara );
                Debug.Assert( from_info != null );
                // The previous tile now points right and loses FRONT, so after the loop only the
                // last tile added still carries the FRONT flag.
                from_info.to = nextToPos;
                from_info.flag.Remove( RouteInfo.Flag.FRONT );
                
                // 次のタイルにルート情報を設定する
                RouteInfo info = to.GetEmptyRouteInfo( true );
                info.chara = chara;
                info.flag.Add( RouteInfo.Flag.FRONT );
                info.from = Dir.GetRevDir( nextToPos );
                chara.routeInfos.Add( info );
                // depth is the info's position in routeInfos counting from one: with two tiles to
                // the right of the start, the new infos get depths 2 and 3.
                info.depth = chara.routeInfos.Count;
            }            
			// These run once per character, right after that character's route is built, not once
			// after all characters are done.
			SingletonBehaviour< TileManager >.Instance.deleteAllArea();
			SingletonBehaviour< TileManager >.Instance.deleteAllRoute();
        }

        entity.step = 1;
    }

	void start() {
		SceneManager.Instance.FadeIn (0.5f, "ColorFadeTransition");
		entity.FSM.ChangeState( "EndingSceneIdle" );
	}

	public override void OnDestroy()
	{
	}
}
