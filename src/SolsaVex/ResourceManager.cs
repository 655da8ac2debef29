using System.Collections.Generic;
using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Loads prefabs, sprite sheets and texts from Resources by path and keeps them across scenes.
	/// Loading is done at once, so IsLoading is never true.
	/// </summary>
	public class ResourceManager : SingletonBehaviour<ResourceManager>
	{
		Dictionary<string, Object> assets = new Dictionary<string, Object>();
		Dictionary<string, Dictionary<string, Sprite>> sheets = new Dictionary<string, Dictionary<string, Sprite>>();

		void Awake()
		{
			if(this != Instance){
				Destroy(this);
				return;
			}
			DontDestroyOnLoad(gameObject);
		}

		public void LoadPrefabs(string[] paths)
		{
			load<GameObject>(paths);
		}

		public void LoadTextAssets(string[] paths)
		{
			load<TextAsset>(paths);
		}

		void load<T>(string[] paths) where T : Object
		{
			foreach(var path in paths){
				if(assets.ContainsKey(path)){
					continue;
				}
				var asset = Resources.Load<T>(path);
				if(asset == null){
					Debug.LogError("ResourceManager: no resource " + path);
					continue;
				}
				assets[path] = asset;
			}
		}

		/// <summary>
		/// A sheet is a texture cut into named sprites.
		/// </summary>
		public void LoadSpriteSheets(string[] paths)
		{
			foreach(var path in paths){
				if(sheets.ContainsKey(path)){
					continue;
				}
				var sprites = new Dictionary<string, Sprite>();
				foreach(var sprite in Resources.LoadAll<Sprite>(path)){
					sprites[sprite.name] = sprite;
				}
				if(sprites.Count == 0){
					Debug.LogError("ResourceManager: no sprite sheet " + path);
				}
				sheets[path] = sprites;
			}
		}

		public bool IsLoading()
		{
			return false;
		}

		public T Get<T>(string path) where T : Object
		{
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset as T;
		}

		/// <summary>
		/// The named sprite of a loaded sheet, or null.
		/// </summary>
		public Sprite GetSprite(string sheet, string name)
		{
			Dictionary<string, Sprite> sprites;
			Sprite sprite = null;
			if(sheets.TryGetValue(sheet, out sprites)){
				sprites.TryGetValue(name, out sprite);
			}
			return sprite;
		}

		public bool IsGetSprite(string sheet, string name)
		{
			return GetSprite(sheet, name) != null;
		}
	}
}
