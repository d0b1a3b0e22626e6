using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from the start, as the host does, on a fresh prefs file, and fails on any
/// exception the scripts logged.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string prefs = Path.GetTempFileName();
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
		Console.SetOut(output);
		Simulation.Reset();
	}

	/// Starts the game and plays the commands.
	protected void Launch(params string[] commands) {
		GameHost.Start();
		Play(commands);
	}

	/// Starts the game, picks English and waits for the main menu.
	protected void LaunchToMenu(params string[] commands) {
		Launch("click ButtonEnglish", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play(commands);
	}

	protected void Play(params string[] commands) {
		foreach (string command in commands) {
			GameHost.Execute(command, output);
			Assert.Equal(0, Simulation.errors);
		}
	}

	/// Taps name as the host's click does; null when it was tapped, else why not.
	protected string Click(string name) {
		string error = UICamera.Click(name);
		Simulation.Step();
		return error;
	}

	protected string Screen() {
		return UICamera.ScreenText();
	}

	/// The text of the visible label or sprite whose path ends with path.
	protected string Shown(string path) {
		foreach (string line in Screen().Split('\n')) {
			int colon = line.IndexOf(": ");
			if (colon > 0 && ("/" + line.Substring(0, colon)).EndsWith("/" + path)) {
				return line.Substring(colon + 2);
			}
		}
		return null;
	}

	public void Dispose() {
		Console.SetOut(console);
		Simulation.Reset();
		File.Delete(prefs);
	}
}
