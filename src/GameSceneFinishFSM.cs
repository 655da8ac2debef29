/*
 * Runs once a stage ends. OnStart decides clear or failure from the tile manager's counts, records
 * the clear, awards keys and fills the result dialog. It then switches every character to
 * chara_finish with a result animation. OnUpdate waits for all those animations, then after one
 * second or any touch shows the dialog and enters StepIdle. OnClick accepts exit, retry or next
 * only in StepIdle and not while fading, and each choice moves to StepSelected so a second one is
 * ignored.
 */
using UnityEngine;

using Data;
using SolsaVex;
using BrateNor;
using Game.Scene;

public class GameSceneFinishFSM : FSMState<GameScene> {

	const int StepCharaAnimation = 0;
	const int StepDialog = 1;
	const int StepKamcordFinish= 2;
	const int StepIdle = 3;
	const int StepSelected =4;

	public override void OnStart()
	{
	    SoundWrapper.Instance.SetBGMVolume( 0.25f );

		// クリア状態は３、失敗状態は０
		int result = 0;
		string result_se_name = "se14_2";

        // ゲームクリアかを確認する
		if ( isClear() ) {
			result = 3;
			result_se_name = "se12_3";

			// 現在のステージインデックスを取得する
			int index = UserData.Instance.GetInt( "current_stage_index" );
						
			// 最初クリアかを確認
			int clear = UserData.Instance.GetInt( "stage_clear" + index );
			
			// クリアを記録
			UserData.Instance.SetInt( "stage_clear" + index, 1 );
			
			// current_stage_index is one-based here, so it matches the stage Id directly.
			StageParam.Param param = GameData.Instance.GetStageParam< int >( "Id", index );

			// 現在のカギの数を取得
			int current_key = UserData.Instance.GetInt( "key_count", 0 );

			// 今回新たに取得したカギの計算
			int add_key = ( clear == 0 ) ? param.Key : 0;

			// カギの数を加算、最大999まで
			int new_key = Mathf.Min( 999 , current_key + add_key );
			// Keys are added only on the first clear of a stage, while stage_clear was still 0,
			// and the total is capped: 995 held plus a stage worth 10 stores 999.
			UserData.Instance.SetInt( "key_count", new_key );

			if ( index == GameDefine.AllStageNum ) {
			    // ５－８クリア　で　シークレット解放
			    UserData.Instance.SetInt( "area_open" + (7+1), 1 );
			}
			
			// クリア時のエフェクトを表示
			entity.clearEffect.SetActive( true );
			SpriteParticleGenerator param_gene = entity.clearEffect.GetComponent< SpriteParticleGenerator >();
			// The particle area matches the tile map size scaled by 100.
			param_gene.width = SolsaVex.SingletonBehaviour< TileManager >.Instance.size.x * 100;
			param_gene.height = SolsaVex.SingletonBehaviour< TileManager >.Instance.size.y * 100;
			
			// 背景を消す
			SolsaVex.SingletonBehaviour< TileManager >.Instance.ActiveBg( true );
			SolsaVex.SingletonBehaviour< TileManager >.Instance.UpdateFurniture( true );

			SolsaVex.SingletonBehaviour< ObjectManager >.Instance.ClearDustFloor();
			
		    // リザルトダイアログの更新
			entity.resultDialog.SetResult( true, current_key, add_key, 0, new int[ 3 ] );
		// クリアできていない場合
		} else {
		
		    // 色ごとの残りゴミ数を取得する
		    int[] trashRemain = new int [ GameDefine.TRASH_GAME_ID_NUM ];
		    // Remaining trash per game id is the total minus what was already trashed, shown in
		    // the failure dialog.
		    for ( int i = 0; i < GameDefine.TRASH_GAME_ID_NUM; i++) {
		        trashRemain[ i ] = SolsaVex.SingletonBehaviour< TileManager >.Instance.trashCounts[ i ] 
		            - SolsaVex.SingletonBehaviour< TileManager >.Instance.trashedCounts[ i ];
		    }
		    
		    // リザルトダイアログの更新
			entity.resultDialog.SetResult( false, -1, -1,
				SolsaVex.SingletonBehaviour< TileManager >.Instance.allTileCount - SolsaVex.SingletonBehaviour< TileManager >.Instance.cleanTileCount,
				trashRemain );
		}
		SoundWrapper.Instance.PlaySE( result_se_name );

		int len = ObjectManager.Instance.charas.Count;
		for ( int i = 0; i < len; i++ ) {
			CharaBehaviour chara = ObjectManager.Instance.charas[i];
			// キャラをフィニッシュに移行
			chara.requestState = "chara_finish";

			// キャラをエンディングアニメに切り替える
			// クリアした場合、アニメを調整する
		    int animation_index = result;
		    // A clear uses animation result2 and moves each character 0.9 toward lower z; a
		    // failure uses result0.
		    if ( result == 3 ) {
		        animation_index = 2;
		        chara.SetDrawPosition( new Vector3( chara.GetDrawPosition().x, chara.GetDrawPosition().y, chara.GetDrawPosition().z - 0.9f ) );
		    }
			
			string animation_name = "result" + animation_index;

			animation_name = chara.GetDir2AnimationName( animation_name, Dir.NONE, Dir.NONE );

			chara.SetAnimation( animation_name, true );
		}

		entity.SetButtons( true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false );
		entity.SetPlaySpeed( 1.0f );

		entity.step = StepCharaAnimation;

		SingletonMonoBehaviour< GarvevikSystem >.Instance.SetAndroidBackKeyAction( AndroidBackKeyAction );
	}

	private bool isClear() {

	    if ( SolsaVex.SingletonBehaviour< TileManager >.Instance.allTileCount != SolsaVex.SingletonBehaviour< TileManager >.Instance.cleanTileCount ) {
	        return false;
	    }
	    
	    if ( SolsaVex.SingletonBehaviour< TileManager >.Instance.trashCount > 0 ) {
		    // Trash counts are compared only for game ids 1 and up, and with no trash at all a
		    // fully cleaned floor is enough.
		    for ( int count = 1; count < GameDefine.TRASH_GAME_ID_NUM; count++ ) {
	            if ( SolsaVex.SingletonBehaviour< TileManager >.Instance.trashedCounts[ count ] < SolsaVex.SingletonBehaviour< TileManager >.Instance.trashCounts[ count ] ) {
	                return false;
	            }
            }
        }
	    
	    return true;
	}

	public void AndroidBackKeyAction() {
		// 戻るに戻る
		entity.ExitScene( "StageSelectScene", true );
	}

	public override void OnClick( string click_object )
	{
		if ( entity.step != StepIdle ) return;

		if ( entity.fading ) {
			return;
		}

		switch ( click_object ) {
			
		case "ExitButton":
			entity.step = StepSelected;
			SoundWrapper.Instance.PlaySE( "se02_2" );
            SoundWrapper.Instance.StopBGM();
			entity.ExitScene( "StageSelectScene", true );
			break;

		case "ResultRetryButton":
			// もう一度
			entity.step = StepSelected;
			SoundWrapper.Instance.PlaySE( "se02_2" );
			SceneManager.Instance.Load( "GameScene", 0.5f );
			break;

		case "ResultNextButton":
           // 次へ進む
			SoundWrapper.Instance.PlaySE( "se01_2" );
            nextStage();
			break;
		}
	}

	private void nextStage() {
			entity.step = StepSelected;
			int index = UserData.Instance.GetInt( "current_stage_index" );

            // ステージ選択画面へ
		    if ( GameDefine.AllStageNum <= index ) {
		        SoundWrapper.Instance.StopBGM();
		        // Past the last stage, exactly the last stage leads to the ending and anything
		        // beyond returns to stage select.
		        if( index == GameDefine.AllStageNum ) {
			        SceneManager.Instance.Load( "EndingScene" );
			    } else {
			        SceneManager.Instance.Load( "StageSelectScene" );
			    }
			    return;
			}

            int area = 0;
            int floor = 0;
            int door = 0;

            GameDefine.ConvertStageIndex( index, ref area, ref floor, ref door );

            // After floor 1, door 3, if the next area is not yet open, auto_scroll is set and play
            // returns to stage select instead of the next stage.
            if ( floor == 1 && door == 3 ) {
                // ボス面なら
                    if ( UserData.Instance.GetInt( "area_open" + ( area + 1 ) ) == 0 ) {
                        // 次エリアがまだ解放されていないなら 解放された時のみ
                        UserData.Instance.SetInt( "auto_scroll", 1 );
		                SoundWrapper.Instance.StopBGM();
		                SceneManager.Instance.Load( "StageSelectScene" );
	                    return;
                }
            }

			// Otherwise the saved index advances by one and the next GameScene loads.
			UserData.Instance.SetInt( "current_stage_index", index + 1);
			SceneManager.Instance.Load( "GameScene" );
		
	}

	public override void OnUpdate()
	{
		switch (entity.step) {
		case StepCharaAnimation:
			// Any character not yet in chara_finish or still animating returns early, so this step
			// repeats each frame; with no characters it passes at once.
			foreach( CharaBehaviour chara in ObjectManager.Instance.charas ) {
				if( chara.state.stateName != "chara_finish" ) return;
				if( !chara.isAnimationEnd ) return;
			}

			entity.time = 1.0f;
			entity.step = StepDialog;
			break;

		case StepDialog:
			entity.time -= Time.deltaTime;
			// time was set to 1.0 on entering this step, so the dialog shows after one second or
			// at the first touch.
			if( entity.time <= 0 || 0 < SolsaVex.InputManager.GetTouchCount() ) {
			    // クリアダイアログを表示
			    entity.time = 0.1f;
				entity.stageLabel.alpha = 0.0f;
				entity.clearEffect.SetActive( false );
			    entity.resultDialog.Show( true );
			    entity.step = StepIdle;
			}
			break;

		case StepIdle:
			break
			;
		case StepSelected:
			break;

		}
	}

	public override void OnDestroy()
	{
	}
}
