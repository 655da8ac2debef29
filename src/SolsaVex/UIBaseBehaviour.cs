using System.Collections.Generic;
using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Base of NGUI parts that animate with tweens. Each tween belongs to a group (its tweenGroup):
	/// Play(group) starts the tweens of that group from their beginning.
	/// </summary>
	public class UIBaseBehaviour : SystemBehaviour
	{
		/// <summary>
		/// The tweens played; when none are set, Awake takes those of the object and its children.
		/// </summary>
		public List<UITweener> tweens = new List<UITweener>();

		/// <summary>
		/// The group last played, -1 for none.
		/// </summary>
		public int AnimationGroup = -1;

		protected virtual void Awake()
		{
			if(tweens.Count == 0){
				tweens.AddRange(GetComponentsInChildren<UITweener>(true));
			}
		}

		/// <summary>
		/// Shows the object and plays group 0, or hides it.
		/// </summary>
		public virtual void Show(bool show)
		{
			SetActive(show);
			if(show){
				Play(0, true);
			}
		}

		/// <summary>
		/// Without force, a group that is still playing is not started again.
		/// </summary>
		public void Play(int group, bool force = false)
		{
			if(!force && group == AnimationGroup && IsPlay()){
				return;
			}
			AnimationGroup = group;
			foreach(var tween in tweens){
				if(tween.tweenGroup == group){
					tween.ResetToBeginning();
					tween.Play(true);
				}
			}
		}

		public void Stop()
		{
			foreach(var tween in tweens){
				tween.enabled = false;
			}
			AnimationGroup = -1;
		}

		/// <summary>
		/// True while a tween of the group last played runs.
		/// </summary>
		public bool IsPlay()
		{
			foreach(var tween in tweens){
				if(tween.tweenGroup == AnimationGroup && tween.enabled){
					return true;
				}
			}
			return false;
		}

		public void SetPosition(Vector3 pos)
		{
			transform.localPosition = pos;
		}
	}
}
