// The start: does the engine's part. It starts the Splash scene, then runs one command a line from
// standard input and prints the last frame's controls and the log lines since the last print.
using System;
using System.Linq;
using UnityEngine;

// The first argument picks the edition that Scenes.Splash builds ("full", "appstore" or "lite").
// With no argument the full edition is used.
Scenes.edition = args.FirstOrDefault() ?? "full";
// Engine calls this hook with each scene name it loads, so it has to be set before Engine.Start.
Engine.buildScene = Scenes.Build;
Engine.Start("Splash");
// One frame runs Start, Update and OnGUI on the splash scripts, so the first Print already has
// controls to list.
Engine.Frame();
// This counts the log entries already written, so each Print shows only the lines added since the
// last one.
int printed = 0;
Print();

for (string line; (line = Console.ReadLine()) != null;)
{
	(string command, string rest) = Pair(line.Trim(), ' ');
	rest ??= "";
	// Every command except wait advances 0.1 s of simulated time, which is about five frames of
	// Time.deltaTime.
	float seconds = 0.1f;
	switch (command)
	{
		case "click": Engine.Click(rest); break;
		case "type": (string control, string text) = Pair(rest, ' '); Engine.Type(control, text ?? ""); break;
		// "key l+left cmd" presses l while left cmd is held. Without a '+', held stays null.
		case "key": (string key, string held) = Pair(rest, '+'); Engine.Key(key, held); break;
		case "wait": seconds = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture); break;
		case "moves": GUISettingss.moves = int.Parse(rest); break;
		// LoadLevel only records the name. The level is built at the end of the next frame, which
		// the Run below drives.
		case "load": Application.LoadLevel(rest); break;
		case "screen":
			(string width, string height) = Pair(rest, ' ');
			Screen.width = int.Parse(width);
			Screen.height = int.Parse(height);
			break;
		case "quit": return;
		// A blank line runs no frames and prints nothing.
		case "": continue;
		default:
			Console.WriteLine("commands: click <button text>, type <control> <text>, key <key>[+<held key>], wait <seconds>, moves <n>, load <scene>, screen <width> <height>, quit");
			continue;
	}
	Engine.Run(seconds);
	Print();
}

(string, string) Pair(string text, char separator)
{
	string[] parts = text.Split(separator, 2);
	return (parts[0], parts.Length > 1 ? parts[1] : null);
}

void Print()
{
	Console.WriteLine("== " + Application.loadedLevelName + " at " + Time.time.ToString("0.00") + " s");
	if (Application.loadedLevelName == "Splash") Console.WriteLine("  camera at " + Scenes.camera.transform.position);
	foreach (Control control in Engine.controls)
	{
		string text = control.text.Replace("\n", " / ");
		// Long texts are cut to 87 characters plus "...", so a line holds 90 characters of text at
		// most.
		if (text.Length > 90) text = text.Substring(0, 87) + "...";
		Console.WriteLine("  " + control.kind.PadRight(8) + "\"" + text + "\"" + (control.name == null ? "" : " (" + control.name + ")") + (control.right ? " [right]" : ""));
	}
	foreach (string entry in Engine.log.Skip(printed)) Console.WriteLine("  > " + entry);
	printed = Engine.log.Count;
}
