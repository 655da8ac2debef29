/*
 * Debug stage picker. Start turns the saved one-based stage number into a zero-based index,
 * collects stage JSON paths up to the entry named End and starts loading them. Update runs _init
 * once loading ends, which fills the labels and fades in. Click then moves the index within the
 * loaded stages, or on ButtonExec saves the choice back as one-based and loads GameScene.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using Data;
using BrateNor;
using SolsaVex;

namespace Game.Scene
{
	public class StageSelectTestScene : SystemBehaviour
	{
		public UIButton buttonNext;
		public UIButton buttonBack;
		public GameObject stageIndexObject;
		public GameObject stageCommentObject;
		UILabel label;
		UILabel comment;
		bool change_scene = false;
		int step = 0;
		List<string> StageLists = new List<string>();
		int StageNum;

		static int index = 0;

		// Use this for initialization
		void Awake ()
		{
			GameData.DebugCreate ();
		}

		void Start ()
		{
			// ステージ初期化
			index = UserData.Instance.GetInt ("current_stage_index", 0) - 1;
			// The saved value is one-based, so a stored 5 gives index 4; a missing value reads as
			// 0 and becomes -1, which this clamps to 0.
			if (index <= 0) {
				index = 0;
			}

			int cnt = 0;
			foreach (var each in GameData.Instance.stages.param) {
				if (each.File == "End") break;
				cnt++;
				StageLists.Add ("Jsons/" + each.File);
			}
			StageNum = StageLists.Count;
			ResourceManager.Instance.LoadTextAssets(StageLists.ToArray ());
		}

		// Update is called once per frame
		public void Update ()
		{
			if (ResourceManager.Instance.IsLoading ())
				return;

			switch (step) {
			case 0:
				_init ();
				break;
			case 1:
				_main ();
				break;
			}
		}

		void _init ()
		{
			label = stageIndexObject.GetComponent <UILabel> ();
			comment = stageCommentObject.GetComponent <UILabel> ();
			_setStageData (index);

			SceneManager.Instance.FadeIn (0.5f, "ColorFadeTransition");

			step++;
		}

		void _main ()
		{
		}

		public void Click ()
		{
			if (ResourceManager.Instance.IsLoading ())
				return;

			Debug.Log (UIButton.current.name);
			switch (UIButton.current.name) {
			case "ButtonNext":
				index = Mathf.Min( index + 1, StageNum - 1 );
				_setStageData (index);
				break;
			case "ButtonBack":
				index = Mathf.Max (0, index - 1);
				_setStageData (index);
				break;
			case "ButtonExec":
			    if (StageNum <= index) break;
				// change_scene keeps repeated taps from starting more than one GameScene load.
				if (!change_scene) {
					UserData.Instance.SetInt ("current_stage_index", index + 1);
					SceneManager.Instance.Load ("GameScene", 0.5f);
					change_scene = true;
				}
				break;
			case "ButtonTitle":
				SceneManager.Instance.Load ("TitleScene", 0.5f);
				break;
			default:
				break;
			}
		}


		void _setStageData (int stage_index)
		{
			if (stage_index <= 0) {
				buttonBack.isEnabled = false;
			} else {
				buttonBack.isEnabled = true;
			}

			if (stage_index == StageNum - 1) {
				buttonNext.isEnabled = false;
			} else {
				buttonNext.isEnabled = true;
			}

			// Stage params are looked up by Id, which is the zero-based index plus one, the same
			// number shown in the label.
			var param = GameData.Instance.GetStageParam<int> ("Id", stage_index + 1);

			label.text = (stage_index + 1).ToString ();
			comment.text = param.Name;
		}
	}
}
