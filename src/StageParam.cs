using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stage table row, including the map file, background and offsets.
/// </summary>
public class StageParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public int Id;
		public string File;
		public string Bg;
		public Single OffsetX;
		public Single OffsetY;
		public int Key;
		public string Chara;
		public string Name;

	}
	
	/// <summary>
	/// Field names of Param, as GameData.GetStageParam takes them.
	/// </summary>
	public static class Key
	{
		public const string Id = nameof(Param.Id);
	}

	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
