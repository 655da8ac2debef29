using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// An object drawn by a SpriteRenderer on its root, made from a prefab that ResourceManager has
	/// loaded.
	/// </summary>
	public class SpriteBehaviour : SystemBehaviour
	{
		Transform _cacheTransform = null;

		public Transform cacheTransform
		{
			get {
				if(_cacheTransform == null){
					_cacheTransform = transform;
				}
				return _cacheTransform;
			}
		}

		/// <summary>
		/// Makes a copy of a loaded prefab under parent (null if the prefab was not loaded).
		/// isKeep keeps the prefab's local position, rotation and scale; otherwise they are reset.
		/// A new child comes last among its siblings, unless isLastSibling is false: then first.
		/// </summary>
		public static GameObject Create(Transform parent, string prefab, bool isKeep = true, bool isLastSibling = true)
		{
			var original = ResourceManager.Instance.Get<GameObject>(prefab);
			if(original == null){
				return null;
			}

			var go = Instantiate(original);
			go.transform.SetParent(parent, false);
			if(!isKeep){
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			if(!isLastSibling){
				go.transform.SetAsFirstSibling();
			}
			return go;
		}

		/// <summary>
		/// Shows the named sprite of a sprite sheet that ResourceManager has loaded.
		/// </summary>
		public void CreateSprite(string sheetName, string spriteName)
		{
			GetComponent<SpriteRenderer>().sprite = ResourceManager.Instance.GetSprite(sheetName, spriteName);
		}

		public virtual void SetPosition(Vector3 pos)
		{
			cacheTransform.localPosition = pos;
		}

		public virtual Vector3 GetPosition()
		{
			return cacheTransform.localPosition;
		}

		public virtual void SetColor(Color col)
		{
			GetComponent<SpriteRenderer>().color = col;
		}

		public void SetScale(float scale)
		{
			cacheTransform.localScale = new Vector3(scale, scale, 1f);
		}

		public virtual void SelfDestroy()
		{
			Destroy(gameObject);
		}
	}
}
