/*
 * Table asset of localized strings keyed by ID, read by GameData.GetString in Japanese or English.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StringParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public int ID;
		public string Jp;
		public string En;
	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
