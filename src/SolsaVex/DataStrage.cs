/*
 * Holds values of any type under string keys and empties them when the component is destroyed.
 * SetParam overwrites an existing key, and the typed getters return a default when the key is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolsaVex {
	public class DataStrage : SystemBehaviour {
		private Dictionary<string, System.Object> dataList = new Dictionary<string, System.Object>();

		public void OnDestroy(){
			Clear();
		}

		public void RemoveKey(string key)
		{
			dataList.Remove(key);
		}

		public void Clear()
		{
			dataList.Clear();
		}
		
		public void SetParam<T>(string key, T value){
			dataList[key] = value;
		}

		public bool GetParamBool(string key){
			return this.GetParam<bool>(key, false);
		}
		public int GetParamInt(string key){
			return this.GetParam<int>(key, 0);
		}
		
		public float GetParamFloat(string key){
			return this.GetParam<float>(key, 0.0f);
		}
		
		public string GetParamString(string key){
			return this.GetParam<string>(key, string.Empty);
		}
		
		public Object GetParamObject(string key){
			return this.GetParam<Object>(key, null);
		}

		public T GetParam<T>(string key, T def){
			if(dataList.ContainsKey(key)){
				// A value stored with another type makes this cast throw; for example, an int read
				// back with GetParamFloat fails, since unboxing needs the exact type.
				return (T)dataList[key];
			}else{
				return def;
			}
		}
	}
}
