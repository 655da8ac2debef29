/*
 * Keeps one orthographic camera that eases toward a target position and zoom each frame and can
 * play a short shake. SetPosition and SetScale jump at once, while SetTargetPosition,
 * PushTargetPosition, PushTargetObject and SetTargetScale only set goals that Update reaches over
 * later frames. targetPosition works as a small stack, and its last entry is the destination.
 * Update runs _scale, _move and _shake in that order. Positions are held in tile units in
 * currentPosition and turned into world units only in UpdatePosition, which also adds the shake
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;

//! カメラ
public class CameraBehaviour : SolsaVex.SingletonBehaviour<CameraBehaviour> {
	//! カメラが表示する広さ（GameSceneが前提となる）
	private const float CAMERA_SCALE = 0.85f;
	/// <summary>
	/// Number of world units per tile unit: UpdatePosition multiplies tile coordinates by these,
	/// and ten times the width (6.4) is the orthographic size at scale 1.
	/// </summary>
	private const float BLOCK_WIDTH_PX = 0.64f;
	private const float BLOCK_HEIGHT_PX = 0.64f;
	//! カメラの動く速さ
	private const float CAMERA_SPEED = 3.0f;
	//! カメラのズームイン限度
	private const float MIN_SCALE = 0.01f;
	//! カメラのズームアウト限度
	private const float MAX_SCALE = 4.0f;

	//! カメラの振動度
	private const float SHAKE_OFFSET = 0.05f;

	//! カメラ情報
	private Camera cam;
	//! 現在のターゲット（ワールド座標）しない場合はnull
	public SpriteBehaviour targetObject { get; private set; }
	//! ターゲットのカメラの座標（ワールド座標）
	private List<Vector3> targetPosition = new List<Vector3>();
	//! カメラのズーム指定
	private float targetScale = 0.0f;
	/*! カメラの初期ズーム
	 *  sceneCameraとカメラのズーム度は連動しているので、シーン毎にこの値を指定してください。
	 */
	public float defaultScale { protected get; set; }
	//! 現在のカメラの座標（ワールド座標）
	public Vector3 worldPosition = new Vector3();
	/// <summary>
	/// Tile-unit position that the camera logic works in; worldPosition is rebuilt from it in
	/// UpdatePosition.
	/// </summary>
	public Vector3 currentPosition = new Vector3();
	//! 現在のカメラのズーム度
	public float currentScale;
	//! カメラの横軸制限
	private bool lockSideMove;
	/// <summary>
	/// Clamp bounds for x, applied in _move only while lockSideMove is on and a targetObject is
	/// being followed.
	/// </summary>
	private float minX;
	private float maxX;
	//! カメラの前後位置
	private float depthZ = -250.0f;

	//! カメラの振動
	private int shakeStep = 0;
	//! シェイク度
	private float shakeLevel = 0.0f;

	//! タッチカメラが動ける範囲
	public void SetRange(float min, float max){
		minX = min;
		maxX = max;
	}

	//! カメラ位置Z設定
	public void SetDepth(float z){
		depthZ = z;
	}

	// カメラ振動のオフセット
	private Vector3 offsetPosition = new Vector3(0.0f, 0.0f, 0.0f);

	/// カメラの動き、広さを初期化
	public void Awake() {
		// Destroy(this) removes only this component from a duplicate instance, not its GameObject.
		if (this != Instance) {
			Destroy(this);
			return;
		}
		cam = GetComponent<Camera>();

		defaultScale = CAMERA_SCALE;
		currentScale = defaultScale;
		targetScale = defaultScale;
        shakeLevel = SHAKE_OFFSET;

		// Two entries to start with, so a later PushTargetPosition overwrites the second and
		// PopTargetPosition has a base entry to fall back to.
		targetPosition.Add(Vector3.zero);
		targetPosition.Add(Vector3.zero);
    }

	///! スクリーン座標からワールド座標に変換
	/// @param position スクリーン原点でのスクリーン座標
	/// @return スクリーンに対するワールド座標
	public Vector2 ScreenToWorldPoint(Vector2 position)
	{
		return cam.ScreenToWorldPoint(position);
	}

	/// ステージのサイズによってズームを設定する
	/// @param size 幅と高さ
	public void SetWorldSize(Vector3 size) {
		// カメラの位置調整
		SetPosition(new Vector3(size.x/2, size.y/2 + 0.5f));
	
		// カメラのスケール調整
		// 幅と高さで大きい方で判定
		float max = size.x < size.y * 0.9f ? size.y * 0.9f : size.x;
		// max is the width, or 0.9 × height if that is larger. This value survives only for
		// portrait stages whose whole-number height is not 4–9, because every other case
		// overwrites it below.
		float camera_scale = Math.LinearFunction(5,  3.3f,  8,  4.7f,  max);
		if(camera_scale < 3f){
			camera_scale = 3f;
		}
		if (size.x <= size.y) {
			// Stage数で調整
			Dictionary<int, float> dict = new Dictionary<int, float>() {
				{  9, 5.6f },
				{  8, 5.0f },
				{  7, 4.6f },
				{  6, 4.0f },
				{  5, 3.6f },
				{  4, 3.2f },
			};
			// Uses the height truncated to an int, so a height of 7.8 looks up key 7 and gives
			// 4.6.
			if (dict.ContainsKey(((int)size.y))) {
				camera_scale = dict[((int)size.y)];
			}
		} else {
			// 横長Pointカメラ
			camera_scale = Math.LinearFunction(6,  3.8f,  8,  5.0f,  size.x);
		}

		// Divides by 6.4 because UpdateScale multiplies by 6.4 again, so orthographicSize ends up
		// equal to camera_scale; e.g. 4.6 → 0.71875 → 4.6.
		SetScale(camera_scale/(BLOCK_WIDTH_PX * 10));
	}

	///! カメラの座標を返す
	public Vector3 GetPosition() {
		return currentPosition;
	}

	///! カメラの座標を設定
	public void SetPosition(Vector3 position){
		currentPosition = position;
		// Also resets the target stack to this single position, so _move does not pull the camera
		// back toward an older goal.
		SetTargetPosition(position);
		UpdatePosition();
	}
	//! カメラの座標を相対指定
	public void AddPosition(Vector3 position){
		SetPosition(new Vector3(currentPosition.x + position.x, currentPosition.y + position.y, currentPosition.z + position.z));
	}

	//! カメラが動く座標を指定する。ターゲットがいる場合はスクリプトで動く。 
	public void SetTargetPosition(Vector3 position, float scale = -1.0f) {
		targetPosition.Clear();
		PushTargetPosition(position, scale);
	}
	//! Set 以外で呼ぶ場合はこちら
	public void PushTargetPosition(Vector3 position, float scale = -1.0f) {
		// Writes only index 1, so Push never grows the list past two entries; after
		// SetTargetPosition's Clear it adds the first entry. A scale of -1 leaves targetScale
		// unchanged.
		if (1 < targetPosition.Count) {
			targetPosition[1] = position;
		} else {
			targetPosition.Add(position);
		}

		// カメラが動く大きさ
		if (scale != -1) {
       		targetScale = Math.Range(MIN_SCALE, scale, MAX_SCALE);
		}
	}

	//! カメラが動く座標を指定する。
	public void PushTargetObject(SpriteBehaviour sprite, float scale = -1.0f) {
		targetObject = sprite;
		// A null sprite stops the following but leaves the current target position as it is.
		if (sprite != null) {
			PushTargetPosition(sprite.GetPosition(), scale);
		}
	}

	//! Set、Pushで指定した座標を取り消す
	public void PopTargetPosition() {
		// The last entry is never removed; popping also drops the followed object and sends zoom
		// back toward defaultScale.
		if (targetPosition.Count == 1) {
			return;
		}
		targetPosition.RemoveAt(targetPosition.Count - 1);

		targetObject = null;
		targetScale = defaultScale;
	}

	//! カメラの横軸を固定する
	public void LockSideMove(bool sw){
		lockSideMove = sw;
	}
	
	//! カメラが震える
	/*! カメラを一定の座標に固定すると便利だが、カメラが動かないと味気ない。 そこで、Shake関数を呼ぶと、一瞬だけカメラが震えてくれる機能。
	 *  震えている間に何回呼んでも無効なので注意。
	 *  @param shake_px カメラの震える度
	 */
	public void Shake(float shake_px = SHAKE_OFFSET) {
		// 実行中は無効
		if (shakeStep != 0) {
			return;
		}

		// Step 1 starts the ten-frame sequence in _shake; a call made while a shake is running is
		// ignored, including its shake_px.
		shakeStep = 1;
        shakeLevel = shake_px;
    }

	//! カメラが動いているかどうかを取得
    public bool IsMove() {
		if (targetObject != null) {
			return true;
		}

		// Exact float comparison; this turns false because _scale snaps currentScale to
		// targetScale once the gap is within deltaTime.
		if (targetScale != currentScale) {
			return true;
		}

		int listCount = targetPosition.Count;
		// Compares against the last entry, the same one _move heads toward.
		if (0 < listCount && targetPosition[listCount - 1] != currentPosition) {
			return true;
		}
		return false;
	}
	
	//! カメラの移動
    protected void UpdatePosition() {
		worldPosition.x = BLOCK_WIDTH_PX  * currentPosition.x + offsetPosition.x;
		worldPosition.y = BLOCK_HEIGHT_PX * currentPosition.y + offsetPosition.y;
		// z always comes from depthZ, so currentPosition.z has no effect; tile (3, 2) with no
		// shake gives (1.92, 1.28, -250).
		worldPosition.z = depthZ;

		transform.position = worldPosition;
    }

	//! カメラのズーム変更
    public void SetScale(float scale) {
		scale = Math.Range(MIN_SCALE, scale, MAX_SCALE);
		currentScale = targetScale = scale;

		UpdateScale();
    }

	//! ズーム変更のみ
	public void SetTargetScale(float scale) {
		scale = Math.Range(MIN_SCALE, scale, MAX_SCALE);
		targetScale = scale;
	}
    
	//! ズームの変更
    protected void UpdateScale() {
		// Default scale 0.85 gives an orthographic size of 5.44.
		cam.orthographicSize = (BLOCK_WIDTH_PX * 10) * currentScale;
    }

	///! カメラから見えない範囲ならtrue
	public bool IsCulling(GameBehaviour obj){
		float y = obj.GetPosition().y;
		// Checks only the vertical axis, in tile units: objects more than 5 above or below the
		// camera are culled, so at camera y 10 only 5 to 15 stays visible.
		if (y < currentPosition.y - 8 + 3) {
			return true;
		}
		if (currentPosition.y + 8 - 3 < y) {
			return true;
		}
		return false;
	}

	/// Monobehaviour:毎フレーム毎に呼ばれるハンドラ
    private void Update() {
		bool is_move = IsMove();

		// カメラのズーム
		_scale (is_move);

		// カメラの座標へ移動
		_move (is_move);

		// カメラが震える
		_shake ();
    }

	//! カメラのスケール移動
	private void _scale(bool is_move) {
		if (!is_move) {
			return;
		}

		// ズーム時
		float dir = targetScale - currentScale;
	    // Moves a CAMERA_SPEED × deltaTime fraction of the remaining gap each frame, which slows
	    // near the goal; e.g. from 0.85 toward 0.5 at 0.016 s it changes by -0.0168.
	    if (Mathf.Abs(dir) <= Time.deltaTime) {
	        currentScale = targetScale;
	    } else {
			dir *= Time.deltaTime * CAMERA_SPEED;
	        currentScale += dir;
	    }
		UpdateScale();
	}

	//! カメラの座標移動
	private void _move(bool is_move) {
		int listCount = targetPosition.Count-1;

		if (listCount < 0) {
			return;
		}
		// While following, the destination entry is rewritten from the object every frame, which
		// also keeps IsMove true.
		if (targetObject) {
			targetPosition[listCount] = targetObject.GetPosition();

			if (lockSideMove) {
				float x = Math.Range(minX, targetPosition[listCount].x, maxX);
				targetPosition[listCount] = new Vector3(x, targetPosition[listCount].y, targetPosition[listCount].z);
			}
		}

		float time = Time.deltaTime * CAMERA_SPEED;
	
		float delta = Vector3.Distance(targetPosition[listCount], currentPosition);
        // Snaps when the distance is within CAMERA_SPEED × deltaTime, otherwise moves that
        // fraction of the gap. The new vector's z is 0, which UpdatePosition does not use.
        if (delta <= time) {
            currentPosition = targetPosition[listCount];
        } else {
			currentPosition = new Vector3(
                currentPosition.x + (targetPosition[listCount].x - currentPosition.x) * time,
                currentPosition.y + (targetPosition[listCount].y - currentPosition.y) * time
            );
        }

		// Runs every frame whether or not is_move is set.
		UpdatePosition();
	}

	//! カメラのシェイク
	private void _shake() {
		// Ten frames in all: odd steps set a diagonal offset of shakeLevel and even steps hold it,
		// giving (+,-), (-,+), (-,-), (+,+). Step 9 clears the offset and step 10 returns to idle.
		switch (shakeStep) {
			case 0:
				// shakeはここでしか止まらない
				return;
			case 1:
		        offsetPosition = new Vector3(shakeLevel, -shakeLevel, 0);
				shakeStep++;
				break;
			case 2:
				shakeStep++;
				break;
			case 3:
		        offsetPosition = new Vector3(-shakeLevel, shakeLevel, 0);
				shakeStep++;
				break;
			case 4:
				shakeStep++;
				break;
			case 5:
		        offsetPosition = new Vector3(-shakeLevel, -shakeLevel, 0);
				shakeStep++;
				break;
			case 6:
				shakeStep++;
				break;
			case 7:
		        offsetPosition = new Vector3(shakeLevel, shakeLevel, 0);
				shakeStep++;
				break;
			case 8:
				shakeStep++;
				break;
			case 9:
		        offsetPosition = Vector3.zero;
				shakeStep++;
				break;
			case 10:
				// shakeStepの設定はここだけ
				shakeStep = 0;
				break;
		}
		UpdatePosition();
	}
}
