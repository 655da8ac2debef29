using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Holds an NGUI prefab that follows a world object on the screen, and goes with it.
	/// </summary>
	public class NGUIAttachBehaviour : MonoBehaviour
	{
		public GameObject nguiGameObject;

		Transform target;
		Camera uiCamera;

		/// <summary>
		/// Makes the loaded UI prefab under a new holder in the NGUI object named attachName. The
		/// holder keeps to the screen point of target (seen by the main camera), through the
		/// NGUI camera (the object named UICamera).
		/// </summary>
		public static NGUIAttachBehaviour CreateUISprite(Transform target, string prefab, string attachName)
		{
			var holder = new GameObject("NGUIAttach");
			holder.transform.SetParent(GameObject.Find(attachName).transform, false);
			var attach = holder.AddComponent<NGUIAttachBehaviour>();
			attach.target = target;
			attach.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
			attach.nguiGameObject = SpriteBehaviour.Create(holder.transform, prefab);
			return attach;
		}

		void LateUpdate()
		{
			if(target == null){
				Destroy(gameObject);
				return;
			}
			var screen = Camera.main.WorldToScreenPoint(target.position);
			transform.position = uiCamera.ScreenToWorldPoint(screen);
			var local = transform.localPosition;
			transform.localPosition = new Vector3(local.x, local.y, 0f);
		}
	}
}
