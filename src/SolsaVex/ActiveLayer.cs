using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Start registers the component with ActiveLayerManager, so a component that never reaches
	/// Start is never switched by layer changes.
	/// </summary>
	class ActiveLayer : MonoBehaviour
	{
		/// <summary>
		/// レイヤーの状態操作タイプ
		/// </summary>
		public enum Type
		{
			Collider,	//コライダーを有効無効操作
			Button,		//ボタン有効無効操作
			Function,	//任意の関数
		}

		public delegate void OnActive(bool active);

		/// <summary>
		/// レイヤー分けのインデックス　
		/// </summary>
		public int layer = AllLayer;
		public const int AllLayer = -1;

		/// <summary>
		/// タイプ
		/// </summary>
		public Type type;

		[SerializeField] public OnActive activeCallback;

		/// <summary>
		/// コンポーネントのキャッシュ
		/// </summary>
		private BoxCollider collition;
		private UIButton button;

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			collition = GetComponent<BoxCollider>();
			button = GetComponent<UIButton>();

			SingletonBehaviour<ActiveLayerManager>.Instance.Add(this);
		}

		/// <summary>
		/// アクティブ・非アクティブ
		/// </summary>
		/// <param name="active">アクティブ　true, 非アクティブ False.</param>
		public void Active(bool active)
		{
			// Each type touches only its own target, and a missing component or callback is
			// skipped without error.
			switch(type)
			{
			case Type.Button:
				if(button != null)
				{
					button.isEnabled = active;
				}
				break;

			case Type.Collider:
				if(collition != null)
				{
					collition.enabled = active;
				}
				break;

			case Type.Function:
				if(activeCallback != null)
				{
					activeCallback(active);
				}
				break;
			}
		}
	}
}
