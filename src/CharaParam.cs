/*
 * Table asset of character rows with type, prefab, line sheet, name and comment, searched by
 * GameData.GetCharaParam.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CharaParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Type;
		public string PrefabName;
		public string LineSheet;
		public string Name;
		public string Comment;
	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
