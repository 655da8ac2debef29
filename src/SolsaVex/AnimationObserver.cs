/*
 * Relays animation events to the one delegate held in keyFrameNotify. AnimationEnd sends the fixed
 * key "animation_end", which AnimationBehaviour treats as the end of playback.
 */
using UnityEngine;
using System;

namespace SolsaVex {
	public class AnimationObserver : SystemBehaviour {

		public System.Action<string> keyFrameNotify = null;
		
		/// <summary>
		/// アニメーションのキーフレームが実行されたらコールされる
		/// </summary>
		/// <param name="key">Key.</param>
		public void KeyFrame(string key){
			if( null != keyFrameNotify ) {
				keyFrameNotify(key);
			}
		}
		
		public void AnimationEnd()
		{
			if( null != keyFrameNotify ) {
				keyFrameNotify("animation_end");
			}
		}
	}
}
