/*
 * Table asset pairing stage names with character game ids, searched by the GameData
 * stage-character lookups.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StageCharaParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string StageName;
		public int GameId;
		public string Type;
		public int Length;
	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
