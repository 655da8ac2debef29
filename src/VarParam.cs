/*
 * Table asset of variables, each a key with a type and a value stored as strings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VarParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Key;
		public string Type;
		public string Value;
	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
