/*
 * Table asset of script rows, each a command with up to six string arguments and a text, kept in
 * list order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScriptParam : ScriptableObject
{
	[Serializable]
	public class Param
	{
		public string Command;
		public string Arg1;
		public string Arg2;
		public string Arg3;
		public string Arg4;
		public string Arg5;
		public string Arg6;
		public string Text;
	}
	
	//テーブルのパラメータ一覧
	public List<Param> param = new List<Param>();
}
