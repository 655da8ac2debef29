/*
 * Works out the visible area in base units from a base resolution and the screen aspect, then
 * converts screen positions into that area. Awake does the calculation once, finding the object
 * named UICamera and reading the main camera's orthographic size, so both cameras must exist by
 * then. The remaining methods move and read the UI camera.
 */
using UnityEngine;

namespace SolsaVex
{
	public class CameraController : MonoBehaviour
	{
		public int baseWidth = 640;	//基本となる横のサイズ
		public int baseHeight = 960;	//基本となる縦のサイズ

		public int cameraWidth { get; private set; }
		public int cameraHeight { get; private set; }
		private float _initCameraSize;
		private float _currentScale = 1;

		private Camera _uiCamera = null;

		void Awake()
		{
			_CalcAspect();
		}

		//見えるカメラバウンド計算（初期設定から計算して出す）
		private void _CalcAspect()
		{
			float s_aspect = (float)Screen.width / (float)Screen.height;	//スクリーンアスペクト
			float b_aspect = (float)baseWidth / (float)baseHeight;		//基本アスペクト

			cameraWidth  = baseWidth;
			cameraHeight = baseHeight;
			_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
			_initCameraSize = Camera.main.orthographicSize;

			//基本アスペクトがスクリーンアスペクトより横長なら横に収める
			if(b_aspect > s_aspect){
				// Example: a 640x960 base (aspect 0.667) on a 1080x1920 screen (0.5625) gives a
				// height of 1920*640/1080 ≈ 1137.8, so cameraHeight becomes 1137 while the width
				// stays 640.
				float height = Screen.height * baseWidth / (float)Screen.width;
				_initCameraSize = height / 2.0f;
				// With the example above, the UI camera's size becomes 568.9/480 ≈ 1.19, growing
				// its vertical extent by the same ratio as the height.
				_uiCamera.orthographicSize = _initCameraSize / (baseHeight * 0.5f);

				cameraHeight = (int)height;
			}
			//縦長なら縦に収める
			else if(b_aspect < s_aspect){
				// A screen wider than the base keeps baseHeight and widens cameraWidth instead;
				// equal aspects leave both at the base size.
				float width = Screen.width * baseHeight / (float)Screen.height;
				cameraWidth = (int)width;
			}
		}

		public Vector3 GetPosition(Vector3 screenDiff)
		{
			//タップ座標からワールド座標へ
			Vector3 pos = Camera.main.ScreenToViewportPoint(screenDiff);
			// Viewport coordinates run from 0 to 1, so they are scaled to the computed area; z
			// becomes 0.
			return new Vector3(pos.x*cameraWidth, pos.y*cameraHeight);
		}

		public Vector3 GetCenterBasePosition(Vector3 screenPosition)
		{
			Vector3 pos = GetPosition(screenPosition);

			//画面中心を原点として位置を計算
			pos = new Vector3(pos.x - cameraWidth/2.0f,
			                  pos.y - cameraHeight/2.0f	,
			                  pos.z);

			return pos;
		}

		/// <summary>
		/// カメラの位置を返す
		/// </summary>
		/// <returns>The camera position.</returns>
		public Vector3 GetCameraPosition()
		{
			return _uiCamera.transform.position;
		}

		/// <summary>
		/// カメラの倍率を取得
		/// </summary>
		/// <returns>The camera scale.</returns>
		public float GetCameraScale()
		{
			return _currentScale;
		}

		/// <summary>
		/// カメラの位置を動かす
		/// </summary>
		public void MoveCamera(Vector3 position)
		{
            _uiCamera.transform.position = new Vector3(position.x, position.y, GetCameraPosition().z);
		}

		/// <summary>
		/// UICameraを取得
		/// </summary>
		public Camera GetUICamera()
		{
			return _uiCamera;
		}
	}
}
