/*
 * Runs the game without a player, driven by lines read from standard input. Main sets the culture
 * to invariant, Start registers the scenes, loads "Language" and steps one frame, and then each
 * input line goes to Execute. Execute dispatches on the first word: click, drag and key step one
 * frame, tap steps two, swipe three, wait runs the simulation, and tilt steps none. Errors from
 * UICamera and bad arguments are written to output instead of being thrown.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the part of the Unity player. It registers the scenes, loads "Language" and plays the
/// player's commands, one a line, in frames of 1/30 s.
/// </summary>
public static class GameHost {

	public static void Start() {
		Scenes.Register();
		Application.LoadLevel("Language");
		Simulation.Step();
	}

	/// Plays one command; what it shows goes to output.
	public static void Execute(string line, TextWriter output) {
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		try {
			string error = null;
			switch (words[0]) {
				case "click":
					error = UICamera.Click(words[1]);
					Simulation.Step();
					break;
				case "drag":
					error = UICamera.Drag(words[1], Number(words[2]), Number(words[3]));
					Simulation.Step();
					break;
				case "key":
					// Parsing ignores case; an unknown name throws ArgumentException, reported
					// below as "unknown key".
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					Simulation.Step();
					break;
				case "tilt":
					// Tilt only sets the acceleration, so its effect first shows on the next
					// stepped frame.
					Input.SetAcceleration(new Vector3(Number(words[1]), 0, 0));
					break;
				case "tap":
					Input.Tap(Number(words[1]), Number(words[2]));
					Frames(2);
					break;
				case "swipe":
					Input.Swipe(Number(words[1]), Number(words[2]));
					Frames(3);
					break;
				case "wait":
					Simulation.Run(Number(words[1]));
					break;
				case "screen":
					output.WriteLine(UICamera.ScreenText());
					break;
				default:
					error = "unknown command: " + words[0];
					break;
			}
			if (error != null) {
				output.WriteLine(error);
			}
		} catch (IndexOutOfRangeException) {
			output.WriteLine("missing argument: " + line.Trim());
		} catch (FormatException) {
			output.WriteLine("not a number: " + line.Trim());
		} catch (ArgumentException) {
			output.WriteLine("unknown key: " + line.Trim());
		}
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Simulation.Step();
		}
	}

	static float Number(string text) {
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static void Main() {
		// Sets the culture for this thread and as the default for threads created later.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Execute(line, Console.Out);
		}
	}
}
