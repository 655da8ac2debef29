/*
 * Runs one stage's play screen. Start reads the saved stage index and fills the stage, room and
 * key labels, starts a fade, and resets the tween speed. It then registers the character, trash
 * and trash-box states with the shared FSMManager and the scene states with this scene's own FSM,
 * and enters "GameSceneInit". From then on, each frame and each click go to the scene FSM's
 * current state. The button states can be saved and restored through one shared snapshot. The SNS
 * callbacks release snsLock and grant a share reward at most once per calendar day.
 */
using UnityEngine;
using System;

using SolsaVex;
using BrateNor;
using DG.Tweening;
using Data;
using Game;
using Game.UI;
using UI;

namespace Game.Scene
{
	public class GameScene : BaseScene
	{
		// シーンのステータスを司るFSMを保持する
		public SceneFSMManager<GameScene> FSM;
		// 指を離したときのTileを保持する
		public Tile touchTile;

		// Panel_GameObject
		public GameObject BackGround;
		public UITouchPointer TouchPointer;

		// Button_GameObject
		public UIButton exitButton;
		public UIButton optionButton;
		public UIButton resetButton;
		public ToggleButton playButton;
		public ToggleButton fastButton;

		// Dialog FailedとCompleteは共有します（どちらのアタッチされているImageが表示されるかで区別する）
		public OptionGameDialog optionDialog;
		public UIResultDialog resultDialog;

		public SNSResultDialog snsResultDialog;
		public MessageEditDialog messageEditDialog;
		public OkDialog okDialog;

		public TutorialDialog tutorialDialog;

		public GameObject clearEffect;

		public int step;
		public float time;
		public bool clickPlayButton;
		
		public int score;

		public bool fast;

		public string beforeState;
		/// <summary>
		/// Cleared by each SNS callback path that ends the share, and by the native dialog's finish
		/// callback.
		/// </summary>
		public bool snsLock;
		/// <summary>
		/// Set by ExitScene and never cleared in this class, so once an exit starts, later
		/// ExitScene calls return at once.
		/// </summary>
		public bool fading;

		[SerializeField]
		public UILabel stageNumberLabel;
		[SerializeField]
		private UILabel stageNameLabel;

		[SerializeField]
		public UILabel stageLabel;

		[SerializeField]
		private UILabel keyCount;
		[SerializeField]
		private UILabel keyXLabel;

		[SerializeField]
		public global::UI.Fade fade;

		[SerializeField]
		public UISprite titleKey;

		public GameObject debugMenu;

		/// <summary>
		/// Holds one snapshot in the order exit, reset, play, fast, option. A second PushButtons
		/// before PopButtons overwrites the first snapshot.
		/// </summary>
		private int[] buttonFlags = new int[5];

		public GameObject clearLabelObject;

		public UISprite resultSprite;

		void Awake()
		{
			// Runs in Awake so it happens before Start reads GameData.Instance for the stage
			// parameters.
			GameData.DebugCreate();
		}

		protected override void Start()
		{
			base.Start();

			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.SetBGMVolume(1f);

			if (Debug.isDebugBuild)
			{
				Debug.Log("DebugMenu ON");
				debugMenu.SetActive(true);
			}

			optionDialog.SetActive(false);
			resultDialog.SetActive(false);

			clearEffect.SetActive(false);

			int stageIndex = UserData.Instance.GetInt("current_stage_index", 0);

			// Zero is GetInt's default when nothing is saved, so it is treated as stage 1 and
			// written back so later reads agree.
			if(stageIndex == 0)
			{
				stageIndex = 1;
				UserData.Instance.SetInt("current_stage_index", 1);
			}

			int world_index = 0;
			int group_index = 0;
			int stage_index = 0;
			GameDefine.ConvertStageIndex(stageIndex, ref world_index, ref group_index, ref stage_index);

			StageParam.Param param = GameData.Instance.GetStageParam<int>("Id", stageIndex);
			stageNameLabel.text = param.Name;

			string stageName = stageIndex.ToString();

			// Indices past AllStageNum are shown as letters: AllStageNum+1 gives "A" and
			// AllStageNum+3 gives "C". The 16-entry table covers up to AllStageNum+16.
			if(stageIndex > GameDefine.AllStageNum)
			{
				string[] list = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P" };
				stageName = list[stageIndex-GameDefine.AllStageNum-1];
			}


			// For index AllStageNum+3 named N, this shows "C. N" and the room label shows "RoomC".
			stageLabel.text = stageName + ". " + param.Name;
			stageNumberLabel.text = "Room" + stageName;

			string key_count = param.Key.ToString();

			// A nonzero "stage_clear" flag for this stage makes the key count show 0 and grays the
			// key sprite and both key labels.
			if (UserData.Instance.GetInt("stage_clear" + stageIndex.ToString(), 0) != 0)
			{
				key_count = "0";
				titleKey.color = Color.gray;
				keyCount.color = Color.gray;
				keyXLabel.color = Color.gray;
			}

			keyCount.text = key_count;

			// Only the room label starts visible; the full stage label starts fully transparent.
			stageNumberLabel.alpha = 1f;
			stageLabel.alpha = 0f;

			fade.SetActive(true);
			fade.Init(global::UI.Fade.Step.FadeOut);



			DOTween.Init(true,false,DG.Tweening.LogBehaviour.Default);
			// DOTween.timeScale is global, so this discards any speed that SetPlaySpeed set
			// earlier.
			DOTween.timeScale = 1;



			/////////////////////////////////////

			// ゲームシーンで動くキャラクターのFSMをstateに登録する
			//キャラクターの登場
			FSMManager.Instance.AddState("chara_init",new CharaInitFSM());
			//キャラクターのちょっとした間
			FSMManager.Instance.AddState("chara_idle",new CharaIdleFSM());
			//キャラクターが歩くための前処理開始
			FSMManager.Instance.AddState("chara_walk_init", new CharaWalkInitFSM());
			//キャラクターが歩いてる
			FSMManager.Instance.AddState("chara_walk",new CharaWalkFSM());
			//キャラクターが歩く処理の終了
			FSMManager.Instance.AddState("chara_walk_end", new CharaWalkEndFSM());
			//キャラクターがトラッシュボックスに入る処理
			FSMManager.Instance.AddState("chara_finish",new CharaFinishFSM());
			//キャラクターのパーツ合体開始
			FSMManager.Instance.AddState("chara_integrate",new CharaIntegrateFSM());
			//キャラクターの触角合体処理
			FSMManager.Instance.AddState("chara_integrate_sub",new CharaIntegrateSubFSM());
			//マップ外に投げられて消える処理
			FSMManager.Instance.AddState("chara_trash_box",new CharaTrashBoxFSM());



			//ゴミの登場
			FSMManager.Instance.AddState("trash_init",new TrashInitFSM());
			//ゴミ生成済み拾うまで持つ
			FSMManager.Instance.AddState("trash_idle",new TrashIdleFSM());
			//タッチでゴミに回転を開始
			FSMManager.Instance.AddState("trash_split",new TrashSplitFSM());
			//二箇所に収集棒が置かれてる時の処理
			FSMManager.Instance.AddState("trash_clean",new TrashCleanFSM());
			//ゴミの分解処理
			FSMManager.Instance.AddState("trash_dust",new TrashDustFSM());



			//ゴミ箱出現
			FSMManager.Instance.AddState("trash_box_init",new TrashBoxInitFSM());
			//ゴミ入るまで状態遷移しない
			FSMManager.Instance.AddState("trash_box_idle",new TrashBoxIdleFSM());
			//ゴミ箱開閉状態
			FSMManager.Instance.AddState("trash_box_open",new TrashBoxOpenFSM());

			// ゲームシーンの進行に関わるFSMの登録
			FSM = new SceneFSMManager<GameScene>(this);
			//ゲームシーンで動くキャラクター・ゴミの初期化とマップ生成
			FSM.RegisterState("GameSceneInit", new GameSceneInitFSM());
			//操作待ち
			FSM.RegisterState("GameSceneIdle", new GameSceneIdleFSM());
			FSM.RegisterState("GameSceneTutorial", new GameSceneTutorialFSM());
			//キャラクターかクリアボックスを押した場合
			FSM.RegisterState("GameSceneTouchChara", new GameSceneTouchCharaFSM());
			//タッチされているエリアの取得
			FSM.RegisterState("GameSceneTouchLineFront", new GameSceneTouchLineFrontFSM());
			//ゴミを回転させる処理
			FSM.RegisterState("GameSceneTouchLine", new GameSceneTouchLineFSM());
			//ゲーム開始時の処理
			FSM.RegisterState("GameScenePlayStart", new GameScenePlayStartFSM());
			//キャラクターをゴミ箱に放り投げる
			FSM.RegisterState("GameScenePlay", new GameScenePlayFSM());
			//ゲームポーズ
			FSM.RegisterState("GameScenePause", new GameScenePauseFSM());
			//ゲーム終了（リザルト処理）
			FSM.RegisterState("GameSceneFinish", new GameSceneFinishFSM());

			// Called last so that every object state and scene state above is registered before
			// the first state is looked up by name.
			FSM.ChangeState("GameSceneInit");
		}

		void Update()
		{
			// The FSM is built in Start, and Unity runs Start before the first Update.
			FSM.Update();
		}

		public void OnClick()
		{
			FSM.OnClick();
		}

		protected virtual void OnDisable()
		{
			base.OnDisable();
		}
		public void SetPlaySpeed(float speed)
		{
			// This changes the speed of every DOTween tween, plus each character currently in
			// ObjectManager.charas. Characters added later are not covered by this call.
			DOTween.timeScale = speed;

			foreach(CharaBehaviour c in ObjectManager.Instance.charas)
			{
				c.SetSpeed(speed);
			}
		}

		public void PushButtons(bool exit, bool reset, ToggleButton.State play, ToggleButton.State fast, bool option)
		{
			// Records the current states so PopButtons can restore them after SetButtons applies
			// the new ones.
			buttonFlags[0] = exitButton.isEnabled ? 1 : 0;
			buttonFlags[1] = resetButton.isEnabled ? 1 : 0;
			buttonFlags[2] = (int)playButton.state;
			buttonFlags[3] = (int)fastButton.state;
			buttonFlags[4] = optionButton.isEnabled ? 1 : 0;

			SetButtons(exit, reset, play, fast, option);
		}

		public void PopButtons()
		{
			// Without a prior push, the array is all zeros, so exit, reset and option are disabled
			// and play and fast get state 0.
			SetButtons(buttonFlags[0] == 1, buttonFlags[1] == 1, (ToggleButton.State)buttonFlags[2], (ToggleButton.State)buttonFlags[3], buttonFlags[4] == 1);
		}

		public void SetButtons(bool exit, bool reset, ToggleButton.State play, ToggleButton.State fast, bool option)
		{
			exitButton.isEnabled = exit;
			resetButton.isEnabled = reset;
			playButton.Set(play);
			fastButton.Set(fast);
			optionButton.isEnabled = option;
		}

		/// <summary>
		/// ゲーム画面を抜ける
		/// </summary>
		/// <param name="next_scene">次のシーン名（通常はStageSelectSceneのはず）</param>
		public void ExitScene(string next_scene = "StageSelectScene", bool fade_bgm = true)
		{
			if(fading)
				return;

			// Passes null for the Android back-key action before the scene begins leaving.
			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);

			fading = true;

			// Pauses every tween so that scene objects stop animating during the half-second
			// transition.
			DOTween.PauseAll();

			if(fade_bgm)
				SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.StopBGM();

			// With the defaults, this loads StageSelectScene through ColorFadeTransition.
			SceneManager.Instance.Load(next_scene, 0.5f, "ColorFadeTransition");
		}



		/// <summary>
		/// SNSコールバック
		/// </summary>
		/// <param name="result"></param>
		public void SNSCallback(string result)
		{
			//0:失敗 1:シェア済み（niceなし） 2:シェア済み（niceあり）
			if (result == "0")//失敗
			{
				// Result "0" only releases the lock and grants nothing.
				snsLock = false;
				return;
			}

			// The date is compared as a day string, so the reward is granted at most once per
			// calendar day.
			string datetime = System.DateTime.Now.ToString("yyyyMMdd");

			// Already rewarded today: the lock is released and no reward is added. Only result "3"
			// shows a message; other results return silently.
			if(datetime == Data.UserData.Instance.GetString("sns_incentive_time"))
			{
				snsLock = false;

				if(result == "3")//すでにボーナスはらったよ
				{
					okDialog.SetMessage("投稿が完了しました(シェアボーナスは1日1回のみです)");
					// Whatever is selected in the dialog, the lock is released again.
					okDialog.Show(delegate(int selected) {
						snsLock = false;
					});
				}
				return;
			}

			Data.UserData.Instance.SetString("sns_incentive_time", datetime);
			// Adds to the stored total: with a rest of 2 and an SNSIncentiveNum of 3, the stored
			// value becomes 5.
			Data.UserData.Instance.SetInt("sns_incentive_rest", Data.UserData.Instance.GetInt("sns_incentive_rest", 0) + GameDefine.SNSIncentiveNum);

			{
				// Result "2" stores a wait time of 0.5, and any other result stores 0.
				float wait_time = (result == "2") ? 0.5f : 0f;
				Data.UserData.Instance.SetFloat("sns_incentive_waittime", wait_time);
			}
		}

		/// <summary>
		/// ネイティブSNSボタンの終了コールバック
		/// </summary>
		public void SNSFinishedNativeDialog()
		{
			snsLock = false;
		}

		public void TelopTweenFinish()
		{
		}
	}
}
