using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// An NGUI effect that plays its tweens once and then hides itself.
	/// </summary>
	public class NGUIAnimationBehaviour : MonoBehaviour
	{
		public bool playing { get; private set; }

		public void Play()
		{
			gameObject.SetActive(true);
			playing = true;
			foreach(var tween in GetComponentsInChildren<UITweener>()){
				tween.ResetToBeginning();
				tween.Play(true);
			}
		}

		void Update()
		{
			if(!playing){
				return;
			}
			foreach(var tween in GetComponentsInChildren<UITweener>()){
				if(tween.enabled){
					return;
				}
			}
			playing = false;
			gameObject.SetActive(false);
		}
	}
}
