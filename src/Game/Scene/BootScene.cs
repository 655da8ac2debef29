/*
 * Boot scene that sets the screen to the device's native resolution in Awake. In Start it
 * initialises the client server API and, in debug builds, the on-screen log, and gives the save
 * data a user id when none is stored. It then hands off to the scene named in nextScene. The error
 * dialog path reloads this same scene after a delay.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;
using UI;

namespace Game.Scene
{
	public class BootScene : BaseScene {
		public string			nextScene;
        [SerializeField]
        private OkDialog        okDialog;

		void Awake () {
			// ネイティブの解像度に合わせる（スマホ用）
			Resolution nativeResolution = Screen.currentResolution;
			// The last argument false requests windowed rather than full-screen mode at the
			// current screen width and height.
			Screen.SetResolution (nativeResolution.width, nativeResolution.height, false);
		}

        /// <summary>
        /// 開始処理
        /// </summary>
        void Start(){
			Debug.Log("RendarioServerAPI.Instance.Init");
			// This runs before any save data check or scene load, so the API is initialised before
			// the next scene starts.
			ClientServerAPI.Instance.Init();

			// デバッグログ周りの初期化
			if (UnityEngine.Debug.isDebugBuild) {
				// These on-screen log settings are only applied when Unity reports a development
				// build.
				Garvevik.Debug.SetDebugLogOnScreen(false);
				Garvevik.Debug.SetLogOnScreenMaxCapacity(40);
				Garvevik.Debug.SetLogOnScreenFontAlpha(0.7f);
			}

			// When no user id is stored, a fixed id built from a literal prefix is saved first.
			// Both branches then go on to load the next scene.
			if (Garvevik.SaveDataManager.user_id == string.Empty) {
				Garvevik.SaveDataManager.user_id = "garvevik" + "040";
				_loadNextScene();
			}
			else {
				_loadNextScene();
			}
		}

        private void errorDialog( string msg ) {
            okDialog.SetMessage(msg);
            // Any button choice passed to the callback leads to SignUpError, because the selected
            // index is ignored.
            okDialog.Show(delegate (int selected) { SignUpError(); });
        }

        /// <summary>
        /// サインアップに失敗した場合
        /// </summary>
        public void SignUpError() {
            Debug.Log("SignUpError");
            // The scene reloads by name one second later, which runs Awake and Start again from
            // the beginning.
            DelayAction(1.0f, delegate { Application.LoadLevel("BootScene"); });
        }

        /// <summary>
        /// 次のシーンを読み込み
        /// </summary>
        private void _loadNextScene(){
			// An empty nextScene loads nothing and leaves the boot scene showing. Otherwise the
			// load uses a 0.5 fade time and the transition named ColorFadeTransition.
			if (nextScene != string.Empty) {
                SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load(nextScene, 0.5f, "ColorFadeTransition");
            }
		}
	}
}
