/*
 * Holds the game's ScriptableObject tables in one persistent singleton and looks up rows in them.
 * Most lookups use reflection: a public field of the row class is named by string, its value is
 * compared with a typed value, and the first matching row or null is returned, while
 * GetStageCharaParams returns all matches. GetString reads localized text by numeric ID, and
 * DebugCreate instantiates the GameData prefab when no such object is in the scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using SolsaVex;


using UnityEngine;


namespace Data
{
	public class GameData : SolsaVex.SingletonBehaviour<GameData>
	{
		public StageParam stages;
		public StageCharaParam stageCharas;
		public CharaParam charas;
		public TiledParam tileds;
		public StringParam strings;
		public TiledBgParam tiledBgs;
		public VarParam vars;
		public ScriptParam scripts;

		//他のクラスをAwake,Startで使う場合このAwakeが先に実行されなければならない

		public void Awake()
		{
			// Duplicates remove only this component; the surviving one is kept across scene loads.
			if(this != GameData.Instance)
			{
				//自分自身を破棄して抜ける
				Destroy(this);
				return;
			}
		
			//一番最初のシーンだけインスタンス生成するつもりなので破棄しない
			DontDestroyOnLoad(gameObject);
		}
		
		/// <summary>
		/// T is limited to value types, so string fields such as File cannot be searched with this
		/// method.
		/// </summary>
		public StageParam.Param GetStageParam<T>(string key, T value) where T : struct
		{
			foreach(StageParam.Param elem in this.stages.param)
			{
				// 値取得
				FieldInfo fi = elem.GetType().GetField(key);
				// key must name a public field of Param, or fi is null and GetValue throws; T must
				// match the field's type exactly, since unboxing to another type throws.
				// GetStageParam(StageParam.Key.Id, 3) returns the first row whose Id is 3.
				T data = (T)fi.GetValue(elem);
				
				// 値が同じなら返してループ終了
				if(EqualityComparer<T>.Default.Equals(data, value)) {
					return elem;
				}
			}
			return null;
		}

		public List<StageCharaParam.Param> GetStageCharaParams<T>(string key, T value)
		{
			List<StageCharaParam.Param> returnList = new List<StageCharaParam.Param>();
			
			foreach(StageCharaParam.Param elem in this.stageCharas.param)
			{
				// 値取得
				FieldInfo fi = elem.GetType().GetField(key);
				T data = (T)fi.GetValue(elem);
				
				// 値が同じなら返してループ終了
				if(EqualityComparer<T>.Default.Equals(data, value)) {
					// Unlike the other lookups this keeps scanning, so every match is returned; no
					// match gives an empty list, not null.
					returnList.Add(elem);
				}
			}
			return returnList;
		}

		/// <summary>
		/// Both the stage name and the game id must match; the first such row wins, or null if
		/// none.
		/// </summary>
		public StageCharaParam.Param GetStageCharaParam(string stage_name,int game_id)
		{
			
			foreach(StageCharaParam.Param elem in this.stageCharas.param)
			{
				// 値が同じなら返してループ終了
				if(elem.StageName == stage_name && elem.GameId == game_id) {
					return elem;
				}
			}
			return null;
		}

		public CharaParam.Param GetCharaParam<T>(string key, T value)
		{
			foreach(CharaParam.Param elem in this.charas.param)
			{
				// 値取得
				FieldInfo fi = elem.GetType().GetField(key);
				T data = (T)fi.GetValue(elem);
				
				// 値が同じなら返してループ終了
				if(EqualityComparer<T>.Default.Equals(data, value)) {
					return elem;
				}
			}
			return null;
		}

		public TiledParam.Param GetTiledParam<T>(string key, T value)
		{
			foreach(TiledParam.Param elem in this.tileds.param)
			{
				// 値取得
				FieldInfo fi = elem.GetType().GetField(key);
				T data = (T)fi.GetValue(elem);
				
				// 値が同じなら返してループ終了
				if(EqualityComparer<T>.Default.Equals(data, value)) {
					return elem;
				}
			}
			return null;
		}

		public TiledBgParam.Param GetTiledBgParam<T>(string key, T value)
		{
			foreach(TiledBgParam.Param elem in this.tiledBgs.param)
			{
				// 値取得
				FieldInfo fi = elem.GetType().GetField(key);
				T data = (T)fi.GetValue(elem);
				
				// 値が同じなら返してループ終了
				if(EqualityComparer<T>.Default.Equals(data, value)) {
					return elem;
				}
			}
			return null;
		}


		//リフレクションを使って汎用で使えるようにしたかったけど,
		//うまく返戻できなかった
		public object GetParam<T>(string class_name, string key, object data) where T : class
		{
			// 型取得
			FieldInfo fi = this.GetType().GetField(class_name);
			
			// もし見つからなかったら
			if (fi == null) {
				return null;
			}
			
			return	null;
		}
		

		public static string GetString(int id, bool jp=true)
		{
			foreach(StringParam.Param elem in GameData.Instance.strings.param)
			{
				if(elem.ID == id) {
					// Text passes through ConvertString; a missing ID returns string.Empty rather
					// than null.
					if(jp) {return SolsaVex.Utility.ConvertString(elem.Jp);}
					else {return SolsaVex.Utility.ConvertString(elem.En);}
				}
			}
			return string.Empty;
		}


		/// <summary>
		/// Creates GameData only when no object named GameData exists; the clone is renamed to the
		/// prefab's name so it drops the (Clone) suffix and later Find calls see it.
		/// </summary>
		public static void DebugCreate()
		{
			//もし、すでにシーンに配置されていたら処理をしない
			if(GameObject.Find("GameData") != null) {
				return;
			}
			
			//prefabを取得
			var childPrefab = (GameObject)Resources.Load("Prefabs/Scripts/GameData");
			//生成
			GameObject.Instantiate(childPrefab, Vector3.zero, Quaternion.identity).name = childPrefab.name;

		}

	}
}
