/*
 * Table asset of tile sizes and sprites keyed by TiledId, searched through
 * GameData.GetTiledBgParam.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TiledBgParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public int TiledId;
		public int Width;
		public int Height;
		public string SpriteName;

	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
