/*
 * Reads touch or mouse input into one model: touch count, phase and position, a single-click state
 * and a pinch state. The static getters query Unity's Input on every call, using touches on iPhone
 * and Android and mouse buttons elsewhere. Update on the singleton tracks clicks from single-touch
 * input and pinches from two fingers or, off mobile, from the scroll wheel. It must run each frame
 * for clickPhase and pinchPhase to stay current.
 */
using UnityEngine;

namespace SolsaVex
{
	public class InputManager : SingletonBehaviour<InputManager>
	{
		#region タッチ関連
		//UnitityのMouseイベントを流すとき、
		//ピクセルをユニットに変換する値
		//１ピクセル 1/100ユニットとして 
		public const float PIXCEL_TO_UNITS = 0.01f;

		//マウスボタン設定
		#region マウスボタン設定（多分使われない）
		private const int MOUSE_LEFT   = 0;
		private const int MOUSE_RIGHT  = 1;
		private const int MOUSE_MIDDLE = 2;

		/// <summary>
		/// Mouse axis values are multiplied by this and by PIXCEL_TO_UNITS, so a Mouse X of 1 gives
		/// a delta of 0.25.
		/// </summary>
		private const float MOUSE_SCALE = 25.0f;
		#endregion

		//タッチ状態
		public static int TOUCH_NONE = 0;	//未タッチ
		public static int TOUCH_BEGAN = 1;	//タッチ開始
		public static int TOUCH_MOVED = 2;	//タッチ中
		public static int TOUCH_ENDED = 3;	//タッチ終了
		#endregion

		#region 移動値の最小値
		//２クリック判定
		private static float MOVE_MIN_LIMIT = 5f;
		#endregion

		#region クリック判定フェーズ
		public static int CLICK_NONE = 0;
		public static int SINGLE_CLICK = 1;
		private int click_state = 0;

		public int clickPhase      { get; protected set; }
		public float clickInterval { get; set; }
		#endregion

		#region 移動値取得
		/**
		 * マルチタッチ用判定変数
		 * ２本指の各座標から求める
		 * Gesture判定用
		 */
		//ズームフェーズ
		public static int PINCH_NONE = 0;
		public static int PINCH_IDLE = 1;			//ズーム判定なし
		public static int PINCH_IN = 2;				//ズームイン
		public static int PINCH_OUT = 3;			//ズームアウト
		public int pinchPhase 	          { get; protected set; }// ズーム時のフェーズ

		//マルチタッチ用変数
		private static float PINCH_DEFAULT_DITECTION = 25.0f;

		//前回とのタップ距離最大値
		public float pinchDistance	      { get; protected set; }// ズーム時のタップ距離最大値
		
		//前回とのズーム値の計算（ズームイン・アウトの判定もここから行う）
		public float pinchDeltaDistance   { get; protected set; }// ズーム時の前回とのタップ値の計算（ズームイン・アウトの判定もここから行う）
		
		public float pinchDetection       { get; set; }// 判定の閾値（ズーム）
		#endregion

		/// <summary>
		/// タッチした回数・状態取得の最低回数を調べる
		/// </summary>
		/// <returns>タッチ回数</returns>
		public static int GetTouchCount()
		{
			//タッチ操作
			if(Application.platform == RuntimePlatform.IPhonePlayer || 
			   Application.platform == RuntimePlatform.Android){
				// On mobile this is the number of active touches. Elsewhere it reports only 1 for
				// the left button, or 2 for the right or middle button, checked in that order, so
				// holding left and right together still gives 1.
				return Input.touchCount;
			}

			else{
				//マウス操作
				if(Input.GetMouseButtonDown(MOUSE_LEFT))  { return 1; } //クリック
				if(Input.GetMouseButtonUp(MOUSE_LEFT))    { return 1; } //クリック終わり
				if(Input.GetMouseButton(MOUSE_LEFT))      { return 1; } //ドラッグ
				
				if(Input.GetMouseButtonDown(MOUSE_RIGHT)) { return 2; }	//クリック
				if(Input.GetMouseButtonUp(MOUSE_RIGHT))   { return 2; }	//クリック終わり
				if(Input.GetMouseButton(MOUSE_RIGHT))     { return 2; }	//ドラッグ
				
				if(Input.GetMouseButtonDown(MOUSE_MIDDLE)){ return 2; }	//クリック
				if(Input.GetMouseButtonUp(MOUSE_MIDDLE))  { return 2; }	//クリック終わり
				if(Input.GetMouseButton(MOUSE_MIDDLE))    { return 2; }
			}

			return 0;
		}

		/// <summary>
		/// TOUCH状態取得(タッチ開始・移動中・終了)
		/// </summary>
		/// <returns>移動状態</returns>
		public static int GetTouchPhase()
		{
			if(GetTouchCount() == 0){
				return TOUCH_NONE;
			}

			//タッチ操作
			if(_isSmartPhone()){
				// Only the first touch's phase is read. Stationary and Canceled match no case and
				// fall through to TOUCH_NONE even while a finger is down.
				switch(Input.GetTouch(0).phase)
				{
				case TouchPhase.Began:
					return TOUCH_BEGAN;
				
				case TouchPhase.Moved:
					return TOUCH_MOVED;
				
				case TouchPhase.Ended:
					return TOUCH_ENDED;
				}
			}

			else{
				//マウス操作
				if(Input.GetMouseButtonDown(MOUSE_LEFT)){ return TOUCH_BEGAN; }  //タッチ開始
				if(Input.GetMouseButtonUp(MOUSE_LEFT)){ return TOUCH_ENDED; }   //タッチ終了
				if(Input.GetMouseButton(MOUSE_LEFT)){ return TOUCH_MOVED; }     //タッチ中

				// The middle button counts in GetTouchCount but has no phase here, so it yields
				// TOUCH_NONE.
				if(Input.GetMouseButtonDown(MOUSE_RIGHT)){ return TOUCH_BEGAN; }			//タッチ開始
				if(Input.GetMouseButtonUp(MOUSE_RIGHT)){ return TOUCH_ENDED; }   //タッチ終了
				if(Input.GetMouseButton(MOUSE_RIGHT)){ return TOUCH_MOVED; }     //タッチ中
			}

			return TOUCH_NONE;
		}
		
		/// <summary>
		/// 指・マウスホバー場所の絶対値
		/// X,Yはスクリーン座標
		/// </summary>
		/// <returns></returns>
		public static Vector2 GetTouchPosition()
		{
			return GetTouchPosition(0);
		}
		
		public static Vector2 GetTouchPosition(int index)
		{
			if(GetTouchCount() == 0){
				return Vector2.zero;
			}

			//タッチ操作
			if(_isSmartPhone()){
				// index must be below Input.touchCount for Input.GetTouch.
				return Input.GetTouch(index).position;
			}
			
			else{
				//マウス操作
				return Input.mousePosition;
			}
		}

		/// <summary>
		/// 指・マウスホバーした時の移動差分
		/// トラックボール方式
		/// </summary>
		/// <returns></returns>
		public static Vector2 GetTouchDeltaPosition()
		{
			return GetTouchDeltaPosition(0);
		}

		public static Vector2 GetTouchDeltaPosition(int index)
		{
			if(GetTouchCount() == 0){
				return Vector2.zero;
			}

			//タッチ操作
			if(_isSmartPhone()){
				// Touch deltas are in pixels and are scaled to units; for example, a 50-pixel move
				// gives 0.5.
				return Input.GetTouch(index).deltaPosition * PIXCEL_TO_UNITS;
			}
			
			else{
				//マウス操作
				var X  = Input.GetAxis("Mouse X") * PIXCEL_TO_UNITS * MOUSE_SCALE;
				var Y  = Input.GetAxis("Mouse Y") * PIXCEL_TO_UNITS * MOUSE_SCALE;
				return new Vector2(X, Y);
			}
		}

		/// <summary>
		/// 指・マウスホバー場所の絶対値
		/// X,Yはスクリーン座標
		/// </summary>
		/// <returns></returns>
		public Vector2 GetTouchScreenPosition(int index=0, Camera camera=null)
		{
			if(camera == null){
				camera = Camera.main;
			}
			// The Vector2 return type drops the world point's z.
			return camera.ScreenToWorldPoint(GetTouchPosition(index));
		}

		/// <summary>
		/// スクリーン座標からGameObjectを取得する
		/// </summary>
		/// <returns>The touch game object.</returns>
		public GameObject GetTouchGameObject(Camera camera=null)
		{
			if(GetTouchCount() == 0){
				return null;
			}

			Vector2 screenPosition = GetTouchScreenPosition(0, camera);

			//アクティブなゲームオブジェクトを取る
			var collider = Physics2D.OverlapPoint(screenPosition);
			// The overlap test only checks that some collider lies under the point. The returned
			// object comes from a downward raycast from the same point, not from this result.
			if(collider == null){
				return null;
			}
			
			//タッチしたゲームオブジェクトを判定
			RaycastHit2D hit = Physics2D.Raycast(screenPosition, -Vector2.up);
			return hit.collider.gameObject;
		}


		public void Awake()
		{
			// Any InputManager other than the singleton's instance removes itself here (the
			// component, not its GameObject), so only one copy updates the state.
			if(this != SingletonBehaviour<InputManager>.Instance){
				Destroy(this);
				return ;
			}

			clickPhase = CLICK_NONE;
			clickInterval = 0.1f;
			click_state = 0;
			
			pinchDistance = 0;
			pinchDeltaDistance = 0;
			pinchPhase = PINCH_NONE;
			pinchDetection = PINCH_DEFAULT_DITECTION;		
		}

		public void Update()
		{
			#region クリック判定
			// A click needs exactly one touch or button from BEGAN to ENDED, with no large
			// per-frame move in between. SINGLE_CLICK appears in the frame of release, and the
			// next frame without input resets it.
			if(GetTouchCount() == 1){
				if(GetTouchPhase() == TOUCH_MOVED){
					Vector2 move = GetTouchDeltaPosition();
					// Movement at or above the threshold (in pixels, as the delta is in units) in any
					// single frame cancels a click in progress.
					if(MOVE_MIN_LIMIT * PIXCEL_TO_UNITS <= move.magnitude){
						click_state = 0;
						clickPhase = CLICK_NONE;
					}
				}
				else if(GetTouchPhase() == TOUCH_BEGAN){
					click_state = 1;
					
				}
				else if(GetTouchPhase() == TOUCH_ENDED){
					if(click_state == 1){
						clickPhase = SINGLE_CLICK;
					}
				}
			}else{
				// A frame with no touch, or with two or more, cancels a pending click.
				click_state = 0;
				clickPhase = CLICK_NONE;
			}
			#endregion
			
			// The phase is read from the first touch; a pinch also follows finger 1 moving, but
			// ends only with finger 0.
			int phase = GetTouchPhase();
			
			#region マルチタッチ判定	
			//マルチタッチ判定は携帯電話のみ
			if(_isSmartPhone()){
				//マルチタッチ以外
				if(GetTouchCount() < 2){
					pinchPhase = PINCH_NONE;
					pinchDistance = 0;
					pinchDeltaDistance = 0;
				}
				//マルチタッチ（２点）
				else{
					var pos0 = GetTouchPosition(0);
					var pos1 = GetTouchPosition(1);
					var dist = Vector2.Distance(pos0, pos1);
					
					// The first two-finger frame takes the current spread as the baseline without
					// judging a direction.
					if(pinchPhase == PINCH_NONE){
						pinchDistance = dist;
						pinchDeltaDistance = 0;
						pinchPhase = PINCH_IDLE;
					}
					
					// タッチ中.
					if(phase == TOUCH_MOVED || Input.GetTouch(1).phase == TouchPhase.Moved){
						// delta is the previous spread minus the current one, so fingers moving
						// apart give a negative delta and PINCH_IN. For example, a spread going
						// from 200 to 240 pixels gives -40, past the default threshold of 25.
						var delta = pinchDistance - dist;
						pinchDeltaDistance = delta;
						pinchDistance = dist;
						
						if( pinchDetection < Mathf.Abs(delta))
						{
							if(delta < 0){
								pinchPhase = PINCH_IN;
							}
							else{
								pinchPhase = PINCH_OUT;
							}
						}
						
						else
						{
							//0に近い数は0とする
							if(Mathf.Abs(delta) < MOVE_MIN_LIMIT){
								pinchDeltaDistance = 0;
							}
							pinchPhase = PINCH_IDLE;
						}
					}
					
					// タッチ終了.
					if(phase == TOUCH_ENDED){
						pinchPhase = PINCH_NONE;
					}
				}
			}else{
				//マウスショートカット
				var mouseScroll = Input.GetAxis("Mouse ScrollWheel");
			
				// Off mobile, the scroll wheel stands in for a pinch. Each scrolling frame halves
				// the axis value into pinchDeltaDistance and adds it to a distance starting at
				// 100. Scrolling up gives PINCH_IN, scrolling down gives PINCH_OUT, and a frame
				// without scrolling resets to PINCH_NONE.
				if(mouseScroll != 0.0f){
				
					if( pinchPhase == PINCH_NONE){
						pinchDistance = 100;
						pinchDeltaDistance = 0;
						pinchPhase = PINCH_IDLE;
					}
				
				
					if( mouseScroll != 0){
						mouseScroll *= 0.5f;
						pinchDistance += mouseScroll;
						pinchDeltaDistance = mouseScroll;
					
						if(mouseScroll < 0){
							pinchPhase = PINCH_OUT;
						}
						else{
							pinchPhase = PINCH_IN;
						}
					}
				
				}else{
					pinchPhase = PINCH_NONE;
				}
			}
			#endregion	// マルチタッチ判定
		}

		private static bool _isSmartPhone()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || 
			   Application.platform == RuntimePlatform.Android){
				return true;
			}

			return false;
		}
	}
}
