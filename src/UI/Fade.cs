/*
 * Animates a focus and fade effect: DOTween scales a center object, and while a transition runs
 * four side objects are moved each frame to Pivots times the center's current x scale. Focus
 * shrinks from MaxScale to FocusScale, FadeOut shrinks from the current scale to MinScale, and
 * FadeIn grows to MaxScale. Each call sets fading and a non-Idle step, and the tween's OnComplete
 * resets both before running the optional callback.
 */
using UnityEngine;

using DG.Tweening;

using SolsaVex;
using Data;

namespace UI
{
	public class Fade : SystemBehaviour
	{
		[SerializeField] GameObject center;
		/// <summary>
		/// Indexed in the same order as Pivots (up, right, down, left); updateSide reads exactly
		/// four entries.
		/// </summary>
		[SerializeField] GameObject[] sides = new GameObject[4];
		[SerializeField] float MaxScale = 6.0f;
		[SerializeField] float MinScale = 0.0f;
		[SerializeField] float FocusScale = 0.6f;

		public enum Step
		{
			Idle,
			Focus,
			FadeOut,
			FadeIn,
		}

		const float width = 150.0f;
		/// <summary>
		/// Side offsets at scale 1: at scale 0.6 side 0 sits at (0, 90, 0), and at scale 0 all four
		/// sides meet at the center.
		/// </summary>
		static readonly Vector3[] Pivots = new Vector3[]
		{
			new Vector3(0.0f, width, 0.0f),
			new Vector3(width, 0.0f, 0.0f),
			new Vector3(0.0f, -width, 0.0f),
			new Vector3(-width, 0.0f, 0.0f),
		};

		[SerializeField] const float FocusTime = 0.5f;
		[SerializeField] const float FadeOutTime = 0.2f;
		[SerializeField] const float FadeInTime = 0.5f;

		Step step;
		public bool fading
		{
			get;
			private set;
		}

		void Start()
		{
		}

		void Update()
		{
			// Sides only follow the center while a transition runs; in Idle they keep their last
			// position.
			switch (step)
			{
				case Step.Idle:
					break;
				case Step.Focus:
				case Step.FadeOut:
				case Step.FadeIn:
					updateSide(center.transform.localScale.x);
					break;
			}
		}

		void updateSide(float scale)
		{
			for(var i = 0; i < 4; ++i)
			{
				var side = sides[i];
				side.transform.localPosition = Pivots[i] * scale;
			}
		}

		/// <summary>
		/// Snaps to where a transition ends: scale 0 after a fade-out (a FadeIn then opens from
		/// it), full scale otherwise (a Focus or FadeOut then closes from it).
		/// </summary>
		public void Init(Step step)
		{
			var scale = step == Step.FadeOut ? MinScale : MaxScale;

			center.transform.localScale = new Vector3(scale, scale, scale);
			updateSide(scale);
		}

		public void SetPosition(Vector3 center)
		{	
			transform.localPosition = center;
		}

		public delegate void OnFinishCallback();
		public void Focus(Vector3 center_position, float time = FocusTime, OnFinishCallback callback = null)
		{
			gameObject.SetActive(true);

			SetPosition(center_position);
			fading = true;

			step = Step.Focus;
			// Resets to fully open so the shrink to FocusScale always covers the full range.
			center.transform.localScale = new Vector3(MaxScale, MaxScale, MaxScale);
			center.transform
				.DOScale(new Vector3(FocusScale, FocusScale, FocusScale), time)
				.OnComplete( () => {
					step = Step.Idle;
					fading = false;

					if(callback != null) callback();
				} )
			;
		}

		public void FadeOut(float time = FadeOutTime, OnFinishCallback callback = null)
		{
			gameObject.SetActive(true);
			fading = true;

			step = Step.FadeOut;
			center.transform
				.DOScale(new Vector3(MinScale, MinScale, MinScale), time)
				.OnComplete( () => {
					step = Step.Idle;
					fading = false;
					
					if(callback != null) callback();
				} )
			;
			
		}

		public void FadeIn(Vector3 center_position, float time = FadeInTime, OnFinishCallback callback = null)
		{
			gameObject.SetActive(true);
			SetPosition(center_position);
			fading = true;
				
			step = Step.FadeIn;
			center.transform
				.DOScale(new Vector3(MaxScale, MaxScale, MaxScale), time)
				.OnComplete( () => {
					step = Step.Idle;
					fading = false;

					// FadeIn hides the whole effect once it is fully open, while Focus and FadeOut
					// leave it active.
					gameObject.SetActive(false);

					if(callback != null) callback();
				} )
			;

		}
	}
}
