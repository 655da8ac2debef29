/*
 * Ending scene that registers character states with the shared FSMManager and drives its own
 * scene-level state machine. Awake prepares game data through a debug helper. Start sets BGM
 * volume, registers seven character states and two scene states, then enters EndingSceneInit.
 * Update and OnClick forward to that scene FSM, so both rely on Start having created it.
 */
using UnityEngine;

namespace Game.Scene
{
	public class EndingScene : BaseScene{
		public  SolsaVex.SceneFSMManager<EndingScene> FSM;

		[HideInInspector]
		public int      step;
		[SerializeField]
		public SpriteRenderer	text;

		[SerializeField]
		public GameObject	exitButton;
		[SerializeField]
		public GameObject	reviewButton;

		void Awake (){
			// Game data is created in Awake, so it already exists when Start and the init state
			// run.
			Data.GameData.DebugCreate();
		}

		// Use this for initialization
		void Start (){
			SolsaVex.SingletonBehaviour<BrateNor.SoundWrapper>.Instance.SetBGMVolume(1.0f);
			// FSMに登録
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_init"       , new CharaInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_idle"       , new CharaIdleFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_walk_init"  , new CharaWalkInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_walk"       , new CharaWalkFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_title_walk" , new CharaTitleWalkFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_walk_end"   , new CharaWalkEndFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState("chara_finish"     , new CharaFinishFSM());

			// The scene FSM is given this scene as its owner, and its states must be registered
			// before the first ChangeState.
			FSM = new SolsaVex.SceneFSMManager<EndingScene>(this);

			FSM.RegisterState("EndingSceneInit", new EndingSceneInitFSM());
			FSM.RegisterState("EndingSceneIdle", new EndingSceneIdleFSM());

			// 初期ステートへ
			FSM.ChangeState("EndingSceneInit");
		}



		/// <summary>
		/// This is declared without override, so it hides BaseScene.OnClick. A call made through a
		/// BaseScene reference runs the empty base method instead.
		/// </summary>
		public void OnClick(){
			FSM.OnClick();
		}

		// Update is called once per frame
		void Update (){
			FSM.Update();
		}
	}
}
