/*
 * Table asset giving size and sprite per TiledId, which MapJsonData.ConvertFromTmx looks up for
 * furniture through GameData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TiledParam : ScriptableObject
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
