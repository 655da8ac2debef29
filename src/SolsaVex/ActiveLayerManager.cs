using UnityEngine;
using System.Collections.Generic;

namespace SolsaVex
{
	/// <summary>
	/// Objects are added by ActiveLayer.Start; destroyed ones are dropped at the next layer change.
	/// </summary>
	class ActiveLayerManager : SingletonBehaviour<ActiveLayerManager>
	{
		private List<ActiveLayer> activeObjects = new List<ActiveLayer>();
		[SerializeField] private int _active = ActiveLayer.AllLayer;

		public void Add(ActiveLayer obj)
		{
			activeObjects.Add(obj);
		}

		/// <summary>
		/// アクティブレイヤー指定
		/// </summary>
		public int active
		{
			get{ return _active; }
			set{
				activeObjects.RemoveAll(obj => obj == null);
				if(value != ActiveLayer.AllLayer)
				{
					// Choosing a specific layer first disables every registered object, then
					// enables only that layer plus objects whose layer is -1.
					setActive(ActiveLayer.AllLayer, false);
				}
				_active = value;
				setActive(_active, true);
			}
		}

		private void setActive(int layer, bool sw)
		{
			foreach(var active in activeObjects)
			{
				// Objects on layer -1 match every request, so they are switched on and off with
				// every layer change.
				if(layer == ActiveLayer.AllLayer || active.layer == ActiveLayer.AllLayer || active.layer == layer)
				{
					active.Active(sw);
				}
			}
		}
	}
}
