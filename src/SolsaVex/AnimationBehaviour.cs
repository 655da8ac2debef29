/*
 * Drives an Animator through named triggers and reports keyframe events from an AnimationObserver
 * to a callback. CreateAnimation creates a prefab object, adds this component and calls Init,
 * which caches the Animator and the first child as the body, then hooks the observer. SetAnimation
 * resets the previous trigger, clears the play flags and sets the new one. The "animation_end" and
 * "attack" keys set flags, and other keys are stored in animationKey. When a body child exists,
 * colour and visibility go to its SpriteRenderer instead of the base sprite.
 */
using UnityEngine;

namespace SolsaVex
{
	public class AnimationBehaviour : SpriteBehaviour
	{
		public delegate void MotionCallback(AnimationBehaviour self, string reulst);

		private const float DEFAULT_SPEED = 1;

		//template
		public MotionCallback callback = null;

		/// <summary>
		/// The component tolerates a missing Animator: its methods return early without one.
		/// </summary>
		protected Animator _animator = null;
		private GameObject _body = null;
		private SpriteRenderer _bodyRenderer = null;
		private float _speed;
		protected string _currentAnimation = string.Empty;
		
		public bool isPlaying { get; private set; }
		public bool isAnimationEnd { get; private set; }
		public bool isAnimationAttack { get; private set; }
		public string animationKey { get; private set; }
		public string currentAnimation { get { return _currentAnimation; } }

		
		protected SpriteRenderer bodycacheRenderer
		{
			get {
				if(_bodyRenderer == null){
					// Looked up once and cached; this is reached only when _body is non-null,
					// because SetColor and SetActive check that first.
					_bodyRenderer = _body.GetComponent<SpriteRenderer>();
				}
				return _bodyRenderer;}
		}
		
		/// <summary>
		/// Animation生成（キャラの生成元はこのメソッドを使用する）
		/// </summary>
		/// <returns>AnimationBehaviour.</returns>
		/// <param name="parent_transform">親transform.</param>
		/// <param name="prefab">生成のPrefab.</param>
		public static AnimationBehaviour CreateAnimation(Transform parent_transform, string prefab)
		{
			var parent = Create(parent_transform, prefab, false, false);
			Debug.Assert(parent != null);
			// The component is added to the object Create returns, so Init can find an Animator or
			// AnimationObserver already placed on that object by the prefab.
			AnimationBehaviour animation = parent.AddComponent<AnimationBehaviour>();
			animation.Init();
			return animation;
		}
		
		public virtual void Init()
		{
			_animator = GetComponent<Animator>();
			// Without an Animator, Init stops here: no body, speed or observer hook is set up.
			if(!_animator){
				return;
			}
			
			if(0 < transform.childCount){
				// Only the first child is taken as the body.
				_body = transform.GetChild(0).gameObject;
			}
			
			this.SetSpeed(DEFAULT_SPEED);
			
			//observer
			var observer = GetComponent<AnimationObserver>();
			if(observer)
			{
				observer.keyFrameNotify = delegate( string str ) {
					
					//アニメーション終了				
					if( str == "animation_end")
					{
						isPlaying = false;
						isAnimationEnd = true;
						if( null != callback ){ callback(this, str); }
					}
					
					//Attack
					else if( str == "attack")
					{
						// "attack" only sets this flag and does not reach callback, whereas
						// "animation_end" and every other key do.
						isAnimationAttack = true;
					}
					
					//コールバック
					else
					{
						animationKey = str;
						if( null != callback ){ callback(this, str); }
					}
				};
			}
		}
		
		//アニメーション一時停止
		public virtual void AnimationPause(bool sw)
		{
			if(!_animator){
				return;
			}
			
			if(sw == true){
				// The speed is read before SetSpeed(0) overwrites _speed, then stored back, so
				// unpausing restores it, also after pausing twice in a row.
				float speed = _speed;
				this.SetSpeed(0);
				_speed = speed;
			}else{
				this.SetSpeed(_speed);
			}
		}
		
		public virtual void SetSpeed(float speed)
		{
			if(!_animator){
				return;
			}
			
			_animator.speed = speed;	//animation speedのセット
			_speed = speed;				//再生前にspeedをセットしていた場合の為、一旦バッファリング
		}
		
		public virtual float GetSpeed()
		{
			return _speed;
		}
		
		public virtual void SetAnimationEnabled(bool sw)
		{
			if(!_animator){
				return;
			}
			
			_animator.enabled = sw;
		}


		public virtual void SetAnimation(string animation, bool force = true)
		{
			// With force false, a request for the animation already current is ignored; with the
			// default true, the trigger is set again.
			if(!force){
				if(_currentAnimation == animation){
					return;
				}
			}

			if(_currentAnimation != string.Empty && _animator){
				// The previous trigger is reset so that one the Animator has not yet consumed
				// cannot fire after the new one.
				_animator.ResetTrigger(_currentAnimation);
			}

			// The name is stored even without an Animator, so currentAnimation still reflects the
			// last request.
			_currentAnimation = animation;
			if(!_animator){
				return;
			}
			
			isPlaying = true;
			isAnimationEnd = false;
			isAnimationAttack = false;
			animationKey = string.Empty;

			_animator.SetTrigger(_currentAnimation);
		}
		
		public override void SetColor(Color col)
		{
			if(_body == null){
				base.SetColor(col);
			}else{
				bodycacheRenderer.color = col;
			}
		}
		
		public override void SetActive(bool sw)
		{
			if(_body == null){
				base.SetActive(sw);
			}else{
				bodycacheRenderer.enabled = sw;
			}
		}
	}
}
