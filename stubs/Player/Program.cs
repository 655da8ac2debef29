// Stand-in for the Unity player on an Android phone: runs the game's frames and reads commands (one a line) from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = "BootScene";
		string data = Path.Combine(Directory.GetCurrentDirectory(), ".playerdata");
		bool development = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--development") development = true;
			else { Console.Error.WriteLine("usage: Player [--scene NAME] [--data DIR] [--development]"); return 2; }
		}
		Host.Output = Console.WriteLine;
		Host.Start(scene, data, development);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "") continue;
			if (line == "quit") break;
			Run(line);
		}
		PlayerPrefs.Save(); // as Unity does when the app quits
		return 0;
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "wait": Host.Wait(w.Length > 1 ? Num(w[1]) : 0); return;
				case "screen":
					foreach (string l in Host.Describe().Split('\n')) if (l != "") Console.WriteLine("screen: " + l);
					return;
				case "tap":
					if (w.Length < 2) break;
					string target = line.Substring(line.IndexOf(' ') + 1).Trim();
					if (!Host.Tap(target)) Console.WriteLine("error: nothing to tap: " + target);
					return;
				case "touch":
					if (w.Length == 2 && w[1].StartsWith("@"))
					{
						Vector2 p;
						if (!Host.ScreenPoint(w[1].Substring(1), out p)) { Console.WriteLine("error: no object " + w[1].Substring(1)); return; }
						Host.Touch(p.x, p.y);
						return;
					}
					if (w.Length < 3) break;
					Host.Touch(Num(w[1]), Num(w[2]));
					return;
				case "move":
					if (w.Length < 3) break;
					Host.Move(Num(w[1]), Num(w[2]));
					return;
				case "release": Host.Release(); return;
				case "type":
					if (w.Length < 2) break;
					string rest = line.Substring(line.IndexOf(' ') + 1).TrimStart();
					int sp = rest.IndexOf(' ');
					string name = sp < 0 ? rest : rest.Substring(0, sp);
					string text = sp < 0 ? "" : rest.Substring(sp + 1);
					if (!Host.Type(name, text)) Console.WriteLine("error: no input " + name);
					return;
				case "done":
					if (w.Length < 2) break;
					if (!Host.Done(w[1])) Console.WriteLine("error: no input " + w[1]);
					return;
				case "back": Host.Back(); return;
				case "ringer":
					if (w.Length < 2) break;
					Phone.SetRinger(w[1]);
					return;
				case "headset":
					if (w.Length < 2 || (w[1] != "in" && w[1] != "out")) break;
					Phone.SetHeadset(w[1] == "in");
					return;
				case "battery":
					if (w.Length < 3 || (w[2] != "charging" && w[2] != "notcharging")) break;
					Phone.SetBattery(int.Parse(w[1]), w[2] == "charging");
					return;
				case "dialog":
					if (w.Length < 2 || (w[1] != "ok" && w[1] != "cancel")) break;
					Phone.AnswerDialog(w[1] == "ok");
					return;
			}
		}
		catch (FormatException) { }
		Console.WriteLine("error: unknown command");
	}
}
