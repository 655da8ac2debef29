/*
 * Handles the game scene's loading state. OnStart queues prefabs, sprite sheets, the stage's JSON
 * files and sounds. OnUpdate waits for the resource manager to finish, then steps through
 * entity.step. Step 0 builds the background, map and camera bounds, and step 1 starts the music
 * and fade and may start the tutorial. Step 3 waits for that fade, then runs a second fade whose
 * callback moves to the tutorial or idle state.
 */
using SolsaVex;
using BrateNor;
using Game.Scene;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;

public class GameSceneInitFSM : FSMState<GameScene> {
	/// <summary>
	/// Indexed by the background group computed in createStage; each name completes a Sprites/bg_
	/// texture path.
	/// </summary>
	static readonly string[] BgTexColor = { "water", "pink", "blue", "green", "red", "purple", "white", "black", "red", "red"};

	public GameSceneInitFSM() { }

	public override void OnStart() {
		// リソースの読み込み
		string[] pLoadPrefabs = {
			"Prefabs/Objects/Tile",
			"Prefabs/Objects/BgTile",
			"Prefabs/Objects/RouteSprite",
			"Prefabs/Objects/AreaSprite",
			"Prefabs/Objects/Trash",
			"Prefabs/Objects/TrashBox",
			"Prefabs/Objects/Furniture",
			"Prefabs/NGUI/WalkCounter",
			"Prefabs/NGUI/DustCounter",
			// キャラクター
			"Prefabs/Objects/Red/Red",
			"Prefabs/Objects/Blue/Blue",
			"Prefabs/Objects/Green/Green",
			// トラッシュボックス
			"Prefabs/Objects/TrashBoxGreen/TrashBoxGreen",
			"Prefabs/Objects/TrashBoxRed/TrashBoxRed",
			"Prefabs/Objects/Combination/Combination",
			"Prefabs/Objects/TutorialHand",
			"Prefabs/Objects/resetButton",
			"Prefabs/Objects/OverlapEffect",
			"Prefabs/Objects/TileCleanEffect/TileCleanEffect",
			"Prefabs/Objects/TileCleanEffect/CleanStarEffect",
			"Prefabs/NGUI/TutorialHand",
			"Prefabs/NGUI/EffectResultS",
			"Prefabs/NGUI/EffectResultL",
			"Prefabs/NGUI/TutorialLabel",
			"Prefabs/NGUI/MoveKey"
		};

		string[] pLoadSprites = {
			"Sprites/Line",
			"Sprites/FloorWoodSheet",
			"Sprites/TrashBoxSheet",
			"Sprites/BgSheet",
			"Sprites/Furniture/FurnitureSheet",
			"Prefabs/Objects/Red/RedSheet",
			"Prefabs/Objects/Blue/BlueSheet",
			"Prefabs/Objects/Green/GreenSheet",
			"Sprites/Tutorial",
		};

		// ゲームオブジェクト読み込み
		ResourceManager.Instance.LoadPrefabs(pLoadPrefabs);
		ResourceManager.Instance.LoadSpriteSheets(pLoadSprites);

		// ステージJSON読み込み
		int index = Data.UserData.Instance.GetInt("current_stage_index");
		// The stage row is the one whose Id matches the saved current_stage_index. Its File names
		// the map JSON, and its Bg names two more JSON files with _c and _d suffixes.
		StageParam.Param param = Data.GameData.Instance.GetStageParam("Id", index);
		string[] pLoadFiles = {
			"Jsons/" + param.File,
			"Jsons/" + param.Bg + "_c",
			"Jsons/" + param.Bg + "_d",
		};
		ResourceManager.Instance.LoadTextAssets(pLoadFiles);

		SoundWrapper.Instance.Init();
		SoundWrapper.Instance.SetBGMDirectory("Sounds/BGM");
		SoundWrapper.Instance.SetSEDirectory("Sounds/SE");
		List<string> bgmList = new List<string>();
		bgmList.Add("bgm01_title");
		bgmList.Add("bgm02_main");
		SoundWrapper.Instance.LoadBGMList(bgmList);		

		string[] seArrayNo0 = { "se01_2", "se02_2", "se05_1", "se06_2", "se07_2", "se08_1", "se09_1", "se10_1", "se11_1", "se12_3", "se14_2", "se15_1", "se16_1","se18_1",
								"getkey", "usekey", "countupkey","unlock" };

		List<string> readsSeList = new List<string>(seArrayNo0);

		// 足音書き出し用
		for (int i = 0; i < 31; i++) {
			readsSeList.Add(string.Format("se03_{0:D2}", i));
			readsSeList.Add(string.Format("se04_{0:D2}", i));
		}
		SoundWrapper.Instance.LoadSEList(readsSeList);

		// OPTION,RESETボタン
		entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, true);

		// step starts at 0 so that OnUpdate runs createStage once loading is done.
		entity.step = 0;
	}

	public override void OnUpdate() {
		// No step advances while any resource is still loading.
		if(ResourceManager.Instance.IsLoading()) return;

		switch(entity.step) {
		// ステージ作成待ち
		case 0:
			createStage();
			break;

		// ゲーム開始時ボタン配置
		case 1:
			SoundWrapper.Instance.PlayBGM("bgm02_main");
			SceneManager.Instance.FadeIn(0.5f, "ColorFadeTransition");
			entity.stageNumberLabel.GetComponent<UIBaseBehaviour>().Play(0, true);

			int stageIndex = Data.UserData.Instance.GetInt("current_stage_index");
			if(Tutorial.Instance.Play(stageIndex)) {
				entity.tutorialDialog.pause = true;
				foreach(var c in ObjectManager.Instance.charas) {
					c.walkCounter.SetState(UIWalkCounter.STATE.HIDE);
				}
			}
			// Step jumps from 1 straight to 3, past the empty case 2.
			entity.step = 3;
			break;

		case 2:
			break;

		case 3:
			if(SceneManager.Instance.IsFading()) return;
			// Incrementing to 4 before starting the fade means no case matches afterwards, so the
			// fade and its callback start only once.
			entity.step++;
			// フェードが終わったらコールバックを参照して遷移
			entity.fade.FadeIn(Vector3.zero, 1, () => {
				entity.stageLabel.alpha = 1;
				// An active tutorial dialog sends the scene to the tutorial state; otherwise it
				// goes to idle.
				if(entity.tutorialDialog.transform.gameObject.activeSelf) {
					entity.FSM.ChangeState("GameSceneTutorial");
				} else {
					entity.FSM.ChangeState("GameSceneIdle");
				}
			});
			break;
		}
	}

	void createStage() {
		// ステージ作成
		// Dataから情報を取得
		
		int index = Data.UserData.Instance.GetInt("current_stage_index");
		StageParam.Param param = Data.GameData.Instance.GetStageParam("Id", index);

		// ステージ作成
		TileManager.Instance.BgOffset(param.OffsetX, param.OffsetY);
		TileManager.Instance.CreateBg(param.Bg, false);
		TileManager.Instance.CreateBg(param.Bg, true);
		TileManager.Instance.ActiveBg(false);

		// ステージ背景の作成
		int bgType = (index <= GameDefine.AllStageNum) ? ((index - 1) / GameDefine.AreaNum) : (index - GameDefine.AllStageNum - 1) / GameDefine.SpecialStageNum;
		Debug.Log("Create Bg Index : " + bgType);

		// 背景の色を設定する
		entity.BackGround.renderer.material.mainTexture = Resources.Load("Sprites/bg_" + BgTexColor[bgType]) as Texture;

		// マップ作成
		TileManager.Instance.CreateMapFromTmx(param.File);
		CameraBehaviour.Instance.SetWorldSize(TileManager.Instance.size);

		List<StageCharaParam.Param> stageChara = Data.GameData.Instance.GetStageCharaParams("StageName", param.File);

		// ステージ作成の終了
		TileEffectManager.Instance.Init(stageChara.Count);
		entity.step++;
	}

	public override void OnDestroy() {
	}
}
