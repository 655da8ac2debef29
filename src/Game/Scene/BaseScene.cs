/*
 * Base class for the game's scene components, derived from SystemBehaviour, that subclasses extend
 * through its virtual Unity hooks and OnClick. Only OnDisable does work here: it logs, then pauses
 * and kills every DOTween tween.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;
using DG.Tweening;

namespace Game.Scene
{
    //---------------------------------------------------------------------------.
    //	BaseScene.
    //---------------------------------------------------------------------------.
    public class BaseScene : SystemBehaviour
    {
        //=========================================================================
        //	MonoBehaviourの特別な処理をする必要がある時は以下に記述する.
        //=========================================================================
		public void OnApplicationPause(bool pause) {
		}

        //=========================================================================
        //	実装時にoverrideで上書きされる処理.
        //=========================================================================
        /// <summary>
        /// 初期化.
        /// 初期化分理は実装先で上書きして実装して下さい.
        /// </summary>
        protected virtual void Start() { }

        /// <summary>
        /// 解放時の処理.
        /// 解放処理は実装先で上書きして実装して下さい.
        /// </summary>
        protected virtual void OnDisable()
        {
			Debug.Log("OnDisable");
            // DOTween.PauseAll and KillAll act on every tween in the program, not only those this
            // scene created. An override of OnDisable that skips calling the base method leaves
            // those tweens running after the scene is disabled.
            DOTween.PauseAll();
            DOTween.KillAll();
        }

        /// <summary>
        /// Destroy時の処理
        /// 初期化処理は実装先で上書きして実装して下さい.
        /// </summary>
        protected virtual void OnDestroy(){ }

        /// <summary>
        /// クリックした時の処理
        /// クリック時の処理は実装先で上書きして実装して下さい.
        /// </summary>
        public virtual void OnClick() { }
    }
}
