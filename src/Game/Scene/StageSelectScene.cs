/*
 * Runs a stage-select screen of eight paged buildings, each with two floors of four doors, plus
 * roof windows for stages numbered above GameDefine.AllStageNum. Start preloads prefabs, sprite
 * sheets, stage JSON and sounds, dresses buildings from saved UserData flags and registers FSM
 * states. Update then polls init until loading ends, and init numbers doors, locks closed areas
 * and picks Select or Auto. Input arrives through OnClick and the paging callbacks ScrollStart and
 * ScrollEnd, all gated by the step field. setStageData and blink share currentSelectDoor and the
 * saved "current_stage_index" to move the highlight, and gameStart plays a door-entry sequence
 * before loading GameScene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Garvevik;
using BrateNor;
using Data;
using DG.Tweening;

namespace Game.Scene {
	/// <summary>
	/// Scene controller; every player action is accepted only while step is Select, and the other
	/// Step values exist mainly to block input during dialogs, paging, unlocking and scene loads.
	/// </summary>
	public class StageSelectScene : BaseScene {
		/// <summary>
		/// Paging view with one page per building; ScrollEnd stores the page number as currentArea
		/// and setStageData pages with scrollView.Set(area).
		/// </summary>
		[SerializeField] private SolsaVex.Paging scrollView = null;
		[SerializeField] private global::UI.OptionDialog optionDialog = null;
		[SerializeField] private global::UI.SNSDialog snsDialog = null;
		[SerializeField] private global::UI.Fade fade = null;
		[SerializeField] private GameObject fadeChara = null;
		[SerializeField] private SolsaVex.ToggleButton startButton = null;
		[SerializeField] private UILabel totalKeyCount = null;
		[SerializeField] private UILabel comment = null;
		[SerializeField] private UILabel keyCount = null;
		[SerializeField] private UISprite keyObject = null;
		[SerializeField] private UILabel keyXLabel = null;
		/// <summary>
		/// Indexed by area 0 to 7; lockKeys and areaKeyCounts entries may be null and are checked
		/// before use in the lock display paths.
		/// </summary>
		[SerializeField] private GameObject[] lockKeys = new GameObject[8];
		[SerializeField] private SolsaVex.UIBaseBehaviour[] areaFukidashis = new SolsaVex.UIBaseBehaviour[8];
		[SerializeField] private UILabel[] areaKeyCounts = new UILabel[8];
		[SerializeField] private GameObject lockKeyLocate = null;
		[SerializeField] private GameObject totalKey = null;
		[SerializeField] private GameObject totalKeyRoot = null;
		/// <summary>
		/// One-based stage index of the highlighted stage; clicking the door or window of this same
		/// index a second time starts it.
		/// </summary>
		private int selectIndex = 0;
		/// <summary>
		/// Building page currently shown, set by ScrollEnd and advanced by one in the Auto step;
		/// the LockKey and option paths read it to know which area they act on.
		/// </summary>
		private int currentArea = 0;
		/// <summary>
		/// Resource paths of stage JSON files, filled in resourcesLoad as "Jsons/" plus each
		/// stage's File value.
		/// </summary>
		private List<string> StageLists = new List<string>();
		/// <summary>
		/// Current phase; Update acts only in Init and Auto, and OnClick returns at once unless
		/// this is Select.
		/// </summary>
		private Step step = Step.Init;
		private enum Step {
			Init,
			Auto,
			Select,
			KeyOpen,
			Option,
			GameStart,
			Fade
		};

		private int StageNum = 0;
		/// <summary>
		/// Door sprite that carries the "_tag" highlight suffix, kept so setStageData can strip the
		/// suffix when the selection moves elsewhere.
		/// </summary>
		private UISprite currentSelectDoor = null;
		private const string DoorSprite = "stage_bg_door";
		private const string DoorOpen = "open";
		private const string DoorClose = "close";
		private const string DoorDirty = "dirty";

		private void Awake() {
			GameData.DebugCreate();
		}

		/// <summary>
		/// Back-key handler; switching to Fade before loading blocks further clicks, and clearing
		/// the handler stops a second back press from loading the title again.
		/// </summary>
		public void AndroidBackKeyAction() {
			if (step == Step.Select) {
				step = Step.Fade;
				SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
				SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
			}
		}

		private void Start() {
			Debug.Log("StageSelectScene.Start()");
			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.SetBGMVolume(1.0f);
			Time.captureFramerate = -1;
			// A targetFrameRate of -1 asks Unity for the platform's default frame rate.
			Application.targetFrameRate = -1;
			DG.Tweening.DOTween.Init(true, false,  DG.Tweening.LogBehaviour.Default);
			DG.Tweening.DOTween.timeScale = 1.0f;

			// Area 0 is marked open on every entry, so the first building never shows a lock.
			UserData.Instance.SetInt("area_open0", 1);
			// The key animation later decrements this label by parsing its text, so it must hold a
			// plain integer.
			totalKeyCount.text = UserData.Instance.GetInt("key_count", 0).ToString();

			// resourcesLoad sets step to Init, so Update keeps polling init until the queued loads
			// report done; stageCreate works on scene objects and needs no loaded resources.
			resourcesLoad();
			stageCreate();

			// Registers character, trash and trash-box state objects under string keys with the
			// FSMManager singleton; nothing in this class drives them afterwards.
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaInitFSM>("chara_init", new CharaInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaIdleFSM>("chara_idle", new CharaIdleFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaWalkInitFSM>("chara_walk_init", new CharaWalkInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaWalkFSM>("chara_walk", new CharaWalkFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaWalkEndFSM>("chara_walk_end", new CharaWalkEndFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaFinishFSM>("chara_finish", new CharaFinishFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaIntegrateFSM>("chara_integrate", new CharaIntegrateFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaIntegrateSubFSM>("chara_integrate_sub", new CharaIntegrateSubFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<CharaTrashBoxFSM>("chara_trash_box", new CharaTrashBoxFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashInitFSM>("trash_init", new TrashInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashIdleFSM>("trash_idle", new TrashIdleFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashSplitFSM>("trash_split", new TrashSplitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashCleanFSM>("trash_clean", new TrashCleanFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashDustFSM>("trash_dust", new TrashDustFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashBoxInitFSM>("trash_box_init", new TrashBoxInitFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashBoxIdleFSM>("trash_box_idle", new TrashBoxIdleFSM());
			SolsaVex.SingletonBehaviour<FSMManager>.Instance.AddState<TrashBoxOpenFSM>("trash_box_open", new TrashBoxOpenFSM());
		}

		private void resourcesLoad() {
			string[] prefabList = {
				"Prefabs/Objects/Floor"
				, "Prefabs/Objects/Tile"
				, "Prefabs/Objects/RouteSprite"
				, "Prefabs/Objects/AreaSprite"
				, "Prefabs/Objects/Trash"
				, "Prefabs/Objects/TrashBox"
				, "Prefabs/Objects/Furniture"
				, "Prefabs/NGUI/WalkCounter"
				, "Prefabs/NGUI/DustCounter"
				, "Prefabs/Objects/Red/Red"
				, "Prefabs/Objects/Blue/Blue"
				, "Prefabs/Objects/Green/Green"
				, "Prefabs/Objects/TrashBoxGreen/TrashBoxGreen"
				, "Prefabs/Objects/TrashBoxRed/TrashBoxRed"
				, "Prefabs/Objects/Combination/Combination"
				, "Prefabs/Objects/TutorialHand"
				, "Prefabs/NGUI/TutorialHand"
				, "Prefabs/NGUI/EffectResultS"
				, "Prefabs/NGUI/EffectResultL"
				, "Prefabs/NGUI/TutorialLabel"
				, "Prefabs/NGUI/MoveKey"
				, "Prefabs/Objects/resetButton"
				, "Prefabs/Objects/OverlapEffect"
				, "Prefabs/Objects/TileCleanEffect/TileCleanEffect"
				, "Prefabs/Objects/TileCleanEffect/CleanStarEffect"
			};
			string[] sheetList = {
				"Sprites/BgSheet"
				, "Sprites/Line"
				, "Sprites/FloorWoodSheet"
				, "Sprites/TrashBoxSheet"
				, "Sprites/Furniture/FurnitureSheet"
				, "Prefabs/Objects/Red/RedSheet"
				, "Prefabs/Objects/Blue/BlueSheet"
				, "Prefabs/Objects/Green/GreenSheet"
				, "Sprites/Tutorial"
			};
			SolsaVex.SingletonBehaviour<SolsaVex.ResourceManager>.Instance.LoadPrefabs(prefabList);
			SolsaVex.SingletonBehaviour<SolsaVex.ResourceManager>.Instance.LoadSpriteSheets(sheetList);
			// Stage entries are read in table order up to the first one whose File is "End"; that
			// entry and any after it get no JSON path.
			foreach (StageParam.Param param in SolsaVex.SingletonBehaviour<GameData>.Instance.stages.param) {
				if (param.File == "End") {
					break;
				}
				StageLists.Add("Jsons/" + param.File);
			}
			// init waits on IsLoading before reading any of this, so these loads may finish after
			// Start returns.
			SolsaVex.SingletonBehaviour<SolsaVex.ResourceManager>.Instance.LoadTextAssets(StageLists.ToArray());

			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.Init();
			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.SetBGMDirectory("Sounds/BGM");
			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.SetSEDirectory("Sounds/SE");
			List<string> bgmList = new List<string>();
			bgmList.Add("bgm01_title");
			bgmList.Add("bgm02_main");
			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.LoadBGMList(bgmList);
			string[] common_seList = {
				"se01_2"
				,"se02_2"
				,"se05_1"
				,"se06_2"
				,"se07_2"
				,"se08_1"
				,"se09_1"
				,"se10_1"
				,"se11_1"
				,"se12_3"
				,"se14_2"
				,"se15_1"
				,"se16_1"
				,"se17_2"
				,"se18_1"
				,"getkey"
				,"usekey"
				,"countupkey"
				,"unlock"
			};
			List<string> seList = new List<string>(common_seList);
			// Adds se03_00 to se03_30 and se04_00 to se04_30 (the D2 format turns 5 into "05"), so
			// with the 19 common names seList holds 81 entries.
			for (int i = 0; i < 31; i++) {
				seList.Add(string.Format("se03_{0:D2}", i));
				seList.Add(string.Format("se04_{0:D2}", i));
			}
			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.LoadSEList(seList);
			step = Step.Init;
		}

		/// <summary>
		/// Only Init and Auto do work; the remaining cases are idle phases that exist so OnClick
		/// can tell it must ignore input.
		/// </summary>
		public void Update() {
			switch (step) {
			case Step.Init:
				init();
				break;
			case Step.Auto: {
					// Auto waits for the fade-in started in init to end, then pages one building
					// forward; init sets Auto only after every stage of the selected stage's
					// eight-stage block is cleared.
					if (SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.IsFading()) {
						return;
					}
					currentArea++;
					scrollView.Move(currentArea);
					step = Step.Select;
				}
				break;
			case Step.Select: {
				}
				break;
			case Step.KeyOpen: {
					// 鍵演出中は何もしない
				}
				break;
			case Step.Option: {
				}
				break;
			case Step.GameStart: {
				}
				break;
			case Step.Fade: {
				}
				break;
			}
		}

		/// <summary>
		/// For each area i, dresses its building from the saved open flag and applies area i's flag
		/// to the roof windows of building i - 1; building 7's windows open only once stages 1 to
		/// AllStageNum are all cleared.
		/// </summary>
		private void stageCreate() {
			for (int i = 0; i < 8; i++) {
				bool area_open = UserData.Instance.GetInt("area_open" + i.ToString(), 0) == 0 ? false : true;
				// ビルの外装を作る
				buildOpen(i, area_open);
				// オープン演出
				if (1 <= i) {
					// Example: with "area_open3" set, Building2's roof windows are shown and
					// clickable.
					specialStageOpen(i - 1, area_open);
				}
			}
			bool isAllClear = true;
			// Stops at the first uncleared stage, since one is enough to keep building 7's windows
			// closed.
			for (int i = 1; i <= GameDefine.AllStageNum; i++) {
				if (UserData.Instance.GetInt("stage_clear" + i.ToString(), 0) == 0) {
					isAllClear = false;
					break;
				}
			}
			specialStageOpen(7, isAllClear);
		}
		/// <summary>
		/// Walks the direct children named "Window" under the building's "Roof"; each one's first
		/// child is a "WindowStage&lt;n&gt;" button and that button's first child is the cover
		/// sprite. The flag toggles both the cover and the button's collider, so a closed window
		/// can't be clicked.
		/// </summary>
		private void specialStageOpen(int area_index, bool open) {
			Debug.Log("SpecialStage:" + area_index + " / open:" + open);
			// The building must exist in the scene; GameObject.Find returns null otherwise and the
			// next line would throw.
			GameObject target1 = GameObject.Find("Building" + area_index.ToString());
			Transform roof = target1.transform.FindChild("Roof");
			foreach (Transform window in roof) {
				if (window.name == "Window") {
					Transform coverStage = window.GetChild(0);
					Transform cover = coverStage.GetChild(0);
					cover.gameObject.SetActive(open);
					coverStage.GetComponent<BoxCollider>().enabled = open;
					if (open) {
						// 全面クリアしたらウィンドウをキラにする
						int stage = int.Parse(coverStage.name.Replace("WindowStage", string.Empty));
						int last_clear = UserData.Instance.GetInt("stage_clear" + stage.ToString(), 0);
						if (last_clear == 1) {
							UISprite sprite = cover.GetComponent<UISprite>();
							sprite.spriteName = "stage_bg_window_open";
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows or hides an area's lock and speech bubble together, resetting the lock to
		/// "stage_lock1" and unit scale so a lock shown again starts from its first look; a null
		/// lock entry skips the bubble too.
		/// </summary>
		private void dispAreaLock(int area, bool sw) {
			if (lockKeys[area] == null) {
				return;
			}
			lockKeys[area].SetActive(sw);
			lockKeys[area].transform.GetComponent<UISprite>().spriteName = "stage_lock1";
			lockKeys[area].transform.localScale = Vector3.one;
			areaFukidashis[area].transform.gameObject.SetActive(sw);
			areaFukidashis[area].transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Lights up an open building: hides each floor's "Fade" overlay, shows cleared doors
		/// closed, and turns the three lights on; closed areas keep their prefab look.
		/// </summary>
		private void buildOpen(int page, bool area_open) {
			if (!area_open) {
				return;
			}
			GameObject target1 = GameObject.Find("Building" + page.ToString());
			for (int i = 0; i < 2; i++) {
				Transform floor = target1.transform.FindChild("Floor" + i.ToString());
				for (int j = 0; j < 4; j++) {
					Transform door = floor.FindChild("Door" + j.ToString());
					UILabel number = door.FindChild("Number").GetComponent<UILabel>();
					if (area_open) {
						Transform fade = floor.FindChild("Fade");
						if (fade != null) {
							fade.gameObject.SetActive(false);
						}
						// Maps building, floor and door to the one-based stage number, e.g. page
						// 2, floor 1, door 3 gives 16 + 4 + 3 + 1 = 24.
						int stage_index = ( ( page * 8 ) + ( i * 4 ) + j ) + 1;
						int last_clear = UserData.Instance.GetInt("stage_clear" + stage_index.ToString(), 0);
						if (last_clear != 0) {
                            door.FindChild ( "Door" ).GetComponent<UISprite> ().spriteName =  "stage_bg_door_close" ;
						}
					}
				}
				// ライトを点ける
				if (area_open) {
					for (int k = 0; k < 3; k++) {
						Transform light = floor.FindChild("Light" + k.ToString());
						UISprite sprite = light.GetComponent<UISprite>();
						string sprite_name = sprite.spriteName;
						// Replaces every "off" in the name with "on", so light sprites need a
						// matching "on" variant.
						sprite_name = sprite_name.Replace("off", "on");
						sprite.spriteName = sprite_name;
					}
				}
			}
		}

		/// <summary>
		/// Runs from Update each frame until resources finish loading, then runs once and moves
		/// step out of Init.
		/// </summary>
		private void init() {
			if (SolsaVex.SingletonBehaviour<SolsaVex.ResourceManager>.Instance.IsLoading()) {
				return;
			}

			// A saved index of 0 becomes 1, so a first run highlights stage 1.
			selectIndex = Mathf.Max(UserData.Instance.GetInt("current_stage_index", 0), 1);
			int page = setStageData(selectIndex);
			scrollView.SetPagedCallback(ScrollEnd);
			scrollView.SetPagingStartCallback(ScrollStart);
			// Called directly after registering the callbacks so currentArea, the start button and
			// the info labels match the starting page before any scroll happens.
			ScrollEnd(page);

			SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlayBGM("bgm01_title", true);
			SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");

			// Numbers doors in area, floor, door order starting at 1, which matches the stage
			// index formula used elsewhere; e.g. area 1, floor 0, door 0 shows 9.
			int door_num = 1;
			for (int area = 0; area < 8; area++) {
				for (int y = 0; y < 2; y++) {
					for (int x = 0; x < 4; x++) {
						GameObject target = GameObject.Find("Building" + area.ToString());
						Transform floor = target.transform.FindChild("Floor" + y.ToString());
						Transform door = floor.FindChild("Door" + x.ToString());
						Transform number = door.FindChild("Number");
						number.GetComponent<UILabel>().text = ( door_num++ ).ToString();
					}
				}
				// ビルを鍵をかける
				if (UserData.Instance.GetInt("area_open" + area.ToString(), 0) == 0) {
					dispAreaLock(area, true);
					if (areaKeyCounts[area] != null) {
						areaKeyCounts[area].text = GameDefine.AreaKeyCounts[area].ToString();
					}
				} else {
					dispAreaLock(area, false);
				}
			}

			// auto_scroll is a one-shot flag cleared at once, so the automatic paging happens only
			// on the first entry after it is set.
			if (UserData.Instance.GetInt("auto_scroll", 0) == 1) {
				UserData.Instance.SetInt("auto_scroll", 0);
				bool isAllClear = true;
				// Checks the eight stages ending at selectIndex; e.g. selectIndex 16 checks stages
				// 9 to 16.
				for (int i = selectIndex - 8 + 1; i <= selectIndex; i++) {
					if (UserData.Instance.GetInt("stage_clear" + i.ToString(), 0) == 0) {
						isAllClear = false;
						break;
					}
				}
				if (isAllClear) {
					step = Step.Auto;
				} else {
					step = Step.Select;
				}
			} else {
				step = Step.Select;
			}
			// The back key is bound only after the step is chosen, and AndroidBackKeyAction itself
			// acts only in Select.
			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(AndroidBackKeyAction);
		}
		/**
	 * ボタンクリックコールバック.
	 */
		public void OnClick() {
			// Clicks are ignored outside Select and while the page is being dragged, so a drag
			// that ends over a button does not select it.
			if(step != Step.Select) {
				return;
			}
			if( scrollView.dragging ) {
				return;
			}

			Debug.Log(UIButton.current.name);
			string name = UIButton.current.name;
			// Roof window buttons: the first click selects that stage, a click on the already
			// selected stage starts it; these names match no case of the switch below.
			if (0 <= name.IndexOf("WindowStage")) {
				string stageNum = name.Replace("WindowStage", string.Empty);
				int stageIndex = int.Parse(stageNum);
				if (stageIndex == selectIndex) {
					SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					gameStart(selectIndex);
				} else {
					SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se17_2");
					setStageData(stageIndex);
				}
			}
			switch (name) {
			// Opens options with paging locked, the back key rebound to close the dialog and the
			// key total hidden; the Show callback undoes each of these when the dialog closes.
			case "OptionButton": {
					step = Step.Option;
					SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					scrollView.scrollLock = true;
					SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(() => {
						optionDialog.Hide(0);
					});
					totalKey.SetActive(false);
					totalKeyRoot.SetActive(false);
					SolsaVex.SingletonBehaviour<SolsaVex.ActiveLayerManager>.Instance.active = GameDefine.ActiveOptionDialog;
					optionDialog.Show((int selected) => {
						SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(AndroidBackKeyAction);
						step = Step.Select;
						totalKey.SetActive(true);
						totalKeyRoot.SetActive(true);
						SolsaVex.SingletonBehaviour<SolsaVex.ActiveLayerManager>.Instance.active = GameDefine.ActiveFotterPanel;
						scrollView.scrollLock = false;
						int area = 0;
						int floor = 0;
						int door = 0;
						int current_index = UserData.Instance.GetInt("current_stage_index", 0);
						GameDefine.ConvertStageIndex(current_index, ref area, ref floor, ref door);
						// After the dialog closes, the start button stays usable only if the
						// visible area is open and holds the saved current stage.
						if (UserData.Instance.GetInt("area_open" + currentArea.ToString(), 0) == 0 || area != currentArea) {
							startButton.Set(SolsaVex.ToggleButton.State.Disable);
						}
					});
				}
				break;
			case "Door0":
			case "Door1":
			case "Door2":
			case "Door3": {
					// Stage index comes from the last character of the door, floor and building
					// names, e.g. Door2 under Floor1 under Building3 gives 2 + 4 + 24 + 1 = 31;
					// only single-digit names parse correctly.
					string door_num = UIButton.current.name.Substring(UIButton.current.name.Length - 1);
					string floor_num = UIButton.current.transform.parent.name.Substring(UIButton.current.transform.parent.name.Length - 1);
					string area_num = UIButton.current.transform.parent.transform.parent.name.Substring(UIButton.current.transform.parent.transform.parent.name.Length - 1);
					int stage_index = ( Int32.Parse(door_num) ) + 
						( Int32.Parse(floor_num) * 4 ) + 
						( Int32.Parse(area_num) * 8 ) + 1;
					// Doors of a locked building do nothing; the index is worked out first, but
					// nothing is saved or selected.
					if (UserData.Instance.GetInt("area_open" + area_num, 0) == 0) {
						return;
					}
					if (stage_index == selectIndex) {
						SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
						gameStart(selectIndex);
					} else {
						SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se17_2");
						setStageData(stage_index);
					}
					break;
				}	
			// Clears the back key and enters Fade before loading, so no further input is handled
			// during the transition.
			case "ExitButton": {
					SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se02_2");
					SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
					step = Step.Fade;
					SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
					break;
				}
			case "StartButton": {
					startButton.Set(SolsaVex.ToggleButton.State.Press);
					SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se01_2");
					gameStart(selectIndex);
					break;
				}
			case "LockKey": {
					// Keys left after paying this area's cost; e.g. 12 keys and a cost of 10
					// leaves 2 and unlocks, a cost of 15 gives -3 and opens the shortfall dialog.
					int keyCount = UserData.Instance.GetInt("key_count", 0) - GameDefine.AreaKeyCounts[currentArea];
					if (0 <= keyCount) {
						// 鍵演出
						step = Step.KeyOpen;
						// Captured by the callbacks below so the key light and the lock animation
						// are switched on only the first time each callback fires.
						bool init = true;
						bool finish_init = true;
						scrollView.scrollLock = true;
						UserData.Instance.SetInt("area_open" + currentArea.ToString(), 1);
						UserData.Instance.SetInt("key_count", UserData.Instance.GetInt("key_count", 0) - GameDefine.AreaKeyCounts[currentArea]);
						SolsaVex.SingletonBehaviour<KeyMoveGenerater>.Instance.Create(totalKey.transform.localPosition, lockKeyLocate.transform.localPosition, GameDefine.AreaKeyCounts[currentArea], 100, 0.1f, 0.8f, 0f,
							() => {
								SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("usekey", 1f, 1);
								int total = int.Parse(totalKeyCount.text);
								totalKeyCount.text = ( total - 1 ).ToString();
								if (init) {
									init = false;
									totalKey.transform.FindChild("Light").gameObject.SetActive(true); 
								}
							}, () => {
								int total = int.Parse(areaKeyCounts[currentArea].text);
								areaKeyCounts[currentArea].text = ( total - 1 ).ToString();
								SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("countupkey", 1f, 1);
								if (finish_init) {
									finish_init = false;
									lockKeys[currentArea].transform.GetComponent<SolsaVex.UIBaseBehaviour>().Play(1, true);
								}
							}, () => {
								totalKey.transform.FindChild("Light").gameObject.SetActive(false);
								lockKeys[currentArea].transform.GetComponent<UISprite>().spriteName = "stage_lock2";
								lockKeys[currentArea].transform.GetComponent<SolsaVex.UIBaseBehaviour>().Stop();
								lockKeys[currentArea].transform.GetComponent<SolsaVex.UIBaseBehaviour>().Play(2, true);
								areaFukidashis[currentArea].Play(0, true);
								// Same rule as stageCreate: opening area n reveals the roof
								// windows of building n - 1.
								specialStageOpen(currentArea - 1, true);
								SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("unlock", 1f, 1);
							});
					} else {
						SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se02_2");
						step = Step.Option;
						scrollView.scrollLock = true;
						string incentive = "ステージクリアでキーをゲット!";
						// Both values use the fixed-width yyyyMMdd form, so string order matches
						// date order and CompareTo returns 1 when today is later than the stored
						// share date, which adds the share bonus line.
						string today = DateTime.Now.ToString ( "yyyyMMdd" );
						if ( today.CompareTo ( UserData.Instance.GetString ( "sns_incentive_time" ) ) == 1 )
						{
							incentive += "\nシェアしたらキーx10プレゼント!";
						}
						// keyCount is negative here, so negating it gives the number of keys still
						// missing.
						snsDialog.SetTitle( string.Format ( "キーが{0}個 足りない!", -keyCount ) );
						snsDialog.SetComment ( incentive );
						// When the dialog closes the back key is restored, the start button
						// disabled if the area is still locked, and selection and paging
						// re-enabled.
						snsDialog.Show( ( int select ) => {
							SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(AndroidBackKeyAction);
							if (UserData.Instance.GetInt("area_open" + currentArea.ToString(), 0) == 0) {
								startButton.Set(SolsaVex.ToggleButton.State.Disable);
							}
							step = Step.Select;
							scrollView.scrollLock = false;
						});
					}
					break;
				}
			}
		}

		/// <summary>
		/// Finishes an unlock: hides the lock, lights the building, selects the area's first stage
		/// and returns to Select with paging re-enabled.
		/// </summary>
		public void UnLockCallback() {
			dispAreaLock(currentArea, false);
			buildOpen(currentArea, true);
			int stage_index = GameDefine.StageIndex(currentArea, 0, 0);
			setStageData(stage_index);
			step = Step.Select;
			scrollView.scrollLock = false;
		}
		/**
	 * スクロール開始.
	 */
		public void ScrollStart(int page) {
			// Fade here only blocks clicks while a page turn runs; ScrollEnd sets Select again.
			step = Step.Fade;
		}
		/**
	 * スクロール完了.
	 */
		public void ScrollEnd(int page) {
			// The start button and stage info are shown only when the page holds the saved current
			// stage; on any other page they are hidden and start is disabled.
			currentArea = page;
			step = Step.Select;
			int area = 0;
			int floor = 0;
			int door = 0;
			int index = UserData.Instance.GetInt("current_stage_index", 0);
			GameDefine.ConvertStageIndex(index, ref area, ref floor, ref door);
			if (area == currentArea) {
				startButton.Set(SolsaVex.ToggleButton.State.Normal);
				comment.transform.gameObject.SetActive(true);
				keyCount.transform.gameObject.SetActive(true);
				keyObject.transform.gameObject.SetActive(true);
				keyXLabel.transform.gameObject.SetActive(true);
			} else {
				startButton.Set(SolsaVex.ToggleButton.State.Disable);
				comment.transform.gameObject.SetActive(false);
				keyCount.transform.gameObject.SetActive(false);
				keyObject.transform.gameObject.SetActive(false);
				keyXLabel.transform.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Saves the index before loading, then either loads GameScene directly for window stages
		/// above AllStageNum or plays the door sequence for building stages.
		/// </summary>
		private void gameStart(int index) {
			scrollView.scrollLock = true;
			UserData.Instance.SetInt("current_stage_index", index);
			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(null);
			if (GameDefine.AllStageNum < index) {
				step = Step.GameStart;
				SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.StopBGM();
				SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load("GameScene", 0.5f, "ColorFadeTransition");
			} else {
				int building = 0;
				int floor = 0;
				int door = 0;
				GameDefine.ConvertStageIndex(index, ref building, ref floor, ref door);
				GameObject target = GameObject.Find("Building" + building.ToString());
				Transform floor_t = target.transform.FindChild("Floor" + floor.ToString());
				Transform door_t = floor_t.FindChild("Door" + door.ToString());
				Transform number = door_t.FindChild("Number");
				UISprite door_sprite = door_t.transform.FindChild("Door").GetComponent<UISprite>();

				int last_clear = Data.UserData.Instance.GetInt("stage_clear" + index.ToString(), 0);
				string dirty = last_clear == 0 ? "_dirty" : string.Empty;

				step = Step.GameStart;
				// Door centre in UI units, e.g. door 0 on floor 0 is (-210, -110) and door 3 on
				// floor 1 is (210, 90).
				Vector3 door_pos = new Vector3(door * 140 - 210, floor * 200 - 110, 0);
				fade.Init(global::UI.Fade.Step.FadeIn);
				// Chain: focus on the door, walk the character up from 180 to 80 below the focus
				// point, open the door and hide its number, walk to 50 below, fade out, then fade
				// the music and load GameScene.
				fade.Focus(door_pos, 0.5f, () => {
					// キャラクター
					StageParam.Param stage_param = SolsaVex.SingletonBehaviour<GameData>.Instance.GetStageParam<int>("Id", (index));
					fadeChara.SetActive(true);
					// The animation prefix is built from the stage's Chara value plus
					// "_walk_B000".
					fadeChara.GetComponent<UISpriteAnimation>().namePrefix = stage_param.Chara + "_walk_B000";
					fadeChara.transform.localPosition = fade.transform.localPosition + new Vector3(0f, -180f, 0f);
					fadeChara.transform.DOLocalMoveY(fade.transform.localPosition.y -80f, 0.4f).SetEase(DG.Tweening.Ease.Linear).OnComplete(
					() => 
					{
						door_sprite.spriteName = "stage_bg_door_open" + dirty;
						number.gameObject.SetActive(false);
							SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se17_2");
					fadeChara.transform.DOLocalMoveY(fade.transform.localPosition.y -50f, 0.15f).SetEase(DG.Tweening.Ease.Linear).OnComplete(
						() => {
							fade.FadeOut(0.15f, () => {
								SolsaVex.SingletonBehaviour<SoundWrapper>.Instance.FadeBGM();
								SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load("GameScene", 0.01f, "ColorFadeTransition");
							});
						});
					});
				});
			}
		}
		/**
	 * ステージ更新.
	 */
		private int setStageData(int stage_index) {
			// Unhighlights the previously saved stage, then saves the new index at once, so
			// current_stage_index follows every selection, not only started stages.
			int player_last_stage = Data.UserData.Instance.GetInt("current_stage_index", 0);
			Debug.Log("SetStageIndex:" + player_last_stage + " -> " + stage_index);
			blink(player_last_stage, false);
			Data.UserData.Instance.SetInt("current_stage_index", stage_index);
			startButton.Set(SolsaVex.ToggleButton.State.Normal);
			selectIndex = stage_index;
			int last_clear = Data.UserData.Instance.GetInt("stage_clear" + stage_index.ToString(), 0);
			StageParam.Param param = SolsaVex.SingletonBehaviour<GameData>.Instance.GetStageParam<int>("Id", (stage_index));
			int area = 0;
			int floor = 0;
			int door = 0;
			GameDefine.ConvertStageIndex(stage_index, ref area, ref floor, ref door);
			comment.transform.gameObject.SetActive(true);
			keyCount.transform.gameObject.SetActive(true);
			keyObject.transform.gameObject.SetActive(true);
			keyXLabel.transform.gameObject.SetActive(true);
			string stage_no = stage_index.ToString();
			if (stage_index > GameDefine.AllStageNum) {
				string[] names = new string[]{
					"A", "B", "C", "D",
					"E", "F", "G", "H",
					"I", "J", "K", "L",
					"M", "N", "O", "P",
				};
				// Stages above AllStageNum are labelled by letter: AllStageNum + 1 is "A"; the
				// table covers sixteen such stages.
				stage_no = names[stage_index - GameDefine.AllStageNum -1];
			}
			comment.text = stage_no + ". " + param.Name;
			// A cleared stage shows a greyed "0" key reward; an uncleared one shows param.Key in
			// the cream colour (233, 228, 204)/255.
			if (last_clear != 0) {
				keyObject.color = Color.gray;
				keyXLabel.color = Color.gray;
				keyCount.color = Color.gray;
				keyCount.text = "0";
			} else {
				keyObject.color = Color.white;
				keyXLabel.color = new Color(233f / 255f, 228f / 255f, 204f / 255f);
				keyCount.color = new Color(233f / 255f, 228f / 255f, 204f / 255f);
				keyCount.text = param.Key.ToString();
			}
			// Pages to the selected stage's building, and the area is returned so init can pass it
			// to ScrollEnd.
			scrollView.Set(area);
			if (stage_index > GameDefine.AllStageNum) {
				blink(stage_index, true);
			} else {
				GameObject target = GameObject.Find("StageSelectScene/UIRoot/ScrollView/Building" + area +
					"/Floor" + floor + "/Door" + door + "/Door");
				if (target != null) {
					string dirty = last_clear == 0 ? "_dirty" : string.Empty;
					// Removes "_tag" from the old highlighted door before tagging the new one, so
					// at most one door sprite carries the highlight.
					if (currentSelectDoor != null) {
						string spriteName = currentSelectDoor.spriteName;
						spriteName = spriteName.Replace("_tag", string.Empty);
						currentSelectDoor.spriteName = spriteName;
					}
					currentSelectDoor = target.transform.GetComponent<UISprite>();
					// Highlighted door sprite name, e.g. "stage_bg_door_close_dirty_tag" for an
					// uncleared stage.
					currentSelectDoor.spriteName = "stage_bg_door_close" + dirty + "_tag";
					UITweener tweener = target.GetComponent<UITweener>();
					if (tweener != null) {
						tweener.Play();
					}
				}
			}
			return area;
		}

		/// <summary>
		/// Turns the selection highlight on or off; window stages switch between the "_add" sprites
		/// and their base sprites with the cover's tween enabled or disabled, while doors play or
		/// stop their tween and lose "_tag" when switched off.
		/// </summary>
		private void blink(int stage_index, bool sw) {
			int last_clear = Data.UserData.Instance.GetInt("stage_clear" + stage_index.ToString(), 0);
			if (stage_index > GameDefine.AllStageNum) {
				GameObject target = GameObject.Find("WindowStage" + stage_index.ToString());
				if (target != null) {
					Transform cover = target.transform.GetChild(0);
					UISprite sprite = cover.GetComponent<UISprite>();
					UITweener tweener = cover.GetComponent<UITweener>();
					if (sw) {
						if (last_clear == 1) {
							sprite.spriteName = "stage_bg_window_open_add";
						} else {
							sprite.spriteName = "stage_bg_window_open_dirty_add";
						}
						tweener.enabled = true;
						tweener.Play( true );
					} else {
						// Colour is reset to white when the highlight is turned off.
						sprite.color = Color.white;
						if (last_clear == 1) {
							sprite.spriteName = "stage_bg_window_open";
						} else {
							sprite.spriteName = "stage_bg_window_open_dirty";
						}
						tweener.enabled = false;
					}
				}
			} else {
				int area = 0;
				int floor = 0;
				int door = 0;
				GameDefine.ConvertStageIndex(stage_index, ref area, ref floor, ref door);
				GameObject target = GameObject.Find("StageSelectScene/UIRoot/ScrollView/Building" + area +
					"/Floor" + floor + "/Door" + door + "/Door");
				if (target != null) {
					UITweener tweener = target.GetComponent<UITweener>();
					// Doors without a tweener are left unchanged, including their "_tag" suffix.
					if (tweener != null) {
						if (sw) {
							tweener.enabled = true;
							tweener.Play();
						} else {
							UISprite sprite = target.GetComponent<UISprite>();
							string spriteName = sprite.spriteName;
							spriteName = spriteName.Replace("_tag", string.Empty);
							sprite.spriteName = spriteName;
							sprite.color = Color.white;
							tweener.enabled = false;
						}
					}
				}
			}
		}
	}
}
