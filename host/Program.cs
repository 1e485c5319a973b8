// The start: does Unity's part of starting the game (see README.md). Argument: the save folder (default: save/
// under the working folder).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string saveDir = args.Length > 0 ? Path.GetFullPath(args[0]) : Engine.PersistentDataPath;
		GameHost.Boot(GameHost.FindDataDir(), saveDir);
		Console.WriteLine();
		Console.WriteLine(GameHost.Describe());
		return 0;
	}
}
