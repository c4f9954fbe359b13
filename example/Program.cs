/*
 * Drives the game from the console. It registers the scenes, loads the title, then reads commands
 * from standard input until input ends or Engine.quit is set, and answers each command with one
 * status line. The slider, seed, start and title commands act as UI presses on the scene's
 * TitleController, and each needs a particular scene index. The run command feeds axis values and
 * key presses into Input for a number of fixed frames. Status searches the live scene on every
 * call, so it reports whatever the last frame left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. Registers the scenes, loads "title" and runs frames on the
/// commands typed on standard input, printing a status line after each.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Status and the parsers then format and read numbers with '.' as the decimal point,
		// whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		Engine.LoadLevel("title");
		// The title scene's Starts run before the first status line, so that line already shows
		// their effects.
		Engine.RunStarts();
		Console.WriteLine(Status());
		string line;
		// Blank lines are skipped because they would split into no words, and words[0] in Command
		// would throw.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			if (line.Trim() != "") Console.WriteLine(Command(line));
	}

	/// <summary>Carries out one command; returns the status line, or a one-line error.</summary>
	public static string Command(string line)
	{
		// RemoveEmptyEntries lets any number of spaces separate words. Callers must pass a line
		// with at least one word, as Main's blank check ensures.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "slider":
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
					return "error: slider takes a value from 0 to 1";
				return Button(0, words[0], t => t.UpdateDifficulty(value));
			case "seed":
				// The seed is the rest of the trimmed line after the four letters of "seed", so it
				// keeps inner spaces and may be empty: "seed  abc def" gives "abc def".
				return Button(0, words[0], t => t.UpdateSeed(line.Trim().Substring(4).Trim()));
			case "start":
				return Button(0, words[0], t => t.PrepareAndLoad());
			case "title":
				// Title is accepted only in scene 2, the end screen, which also holds a
				// TitleController. Slider, seed and start need scene 0.
				return Button(2, words[0], t => t.ReloadTitle());
			case "run":
				return Run(words);
			default:
				return "error: unknown command '" + words[0] + "' (slider, seed, start, title, run)";
		}
	}

	/// <summary>A UI event, which the engine delivers after the scene's Starts have run.</summary>
	static string Button(int level, string command, Action<TitleController> press)
	{
		TitleController receiver = UnityEngine.Object.FindObjectsOfType<TitleController>().FirstOrDefault();
		// A press fails when the loaded scene index differs from level or no live TitleController
		// exists. In that case no Start or handler runs.
		if (Application.loadedLevel != level || receiver == null)
			return "error: nothing in scene " + Scenes.names[Application.loadedLevel] + " receives '" + command + "'";
		// Pending Starts run before the handler, as the engine would do before delivering a UI
		// event, so the controller is set up first.
		Engine.RunStarts();
		press(receiver);
		return Status();
	}

	static string Run(string[] words)
	{
		if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
			return "error: run takes SECONDS [v=N] [h=N] [space] [mouse] [escape]";
		float vertical = 0, horizontal = 0;
		var keys = new List<KeyCode>();
		foreach (string word in words.Skip(2))
		{
			if (word == "space") keys.Add(KeyCode.Space);
			else if (word == "mouse") keys.Add(KeyCode.Mouse0);
			else if (word == "escape") keys.Add(KeyCode.Escape);
			else if (word.StartsWith("v=") && float.TryParse(word.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out vertical)) { }
			else if (word.StartsWith("h=") && float.TryParse(word.Substring(2), NumberStyles.Float, CultureInfo.InvariantCulture, out horizontal)) { }
			else return "error: unknown run option '" + word + "'";
		}
		// Seconds become whole frames of Engine.frameTime, with at least one frame. For example, 1
		// second gives 50 frames, 0.03 gives Round(1.5) = 2, and 0.01 gives Round(0.5) = 0, which
		// is raised to 1.
		int frames = Math.Max(1, (int)Math.Round(seconds / Engine.frameTime));
		// A quit during the run ends it early.
		for (int i = 0; i < frames && !Engine.quit; i++)
		{
			// Both axes are set again on every frame of the run. The keys are added only on the
			// first frame, and Engine.Frame clears them afterwards, so each key acts as a single
			// press.
			Input.axes["Vertical"] = vertical;
			Input.axes["Horizontal"] = horizontal;
			if (i == 0) keys.ForEach(k => Input.pressed.Add(k));
			Engine.Frame();
		}
		return Status();
	}

	static string Label(string tag)
	{
		UILabel label = GameObject.FindGameObjectWithTag(tag)?.GetComponent<UILabel>();
		// A missing tag or a tagged object without a UILabel gives an empty string, so only the
		// labels present appear in the status line.
		return label == null ? "" : " " + tag + "=" + label.text;
	}

	static int Count<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Length;

	public static string Status()
	{
		Save save = Save.saveState;
		string status = string.Format("[{0} t={1:F2}] difficulty={2} seed={3} score={4} kills={5}{6}{7}",
			Scenes.names[Application.loadedLevel], Time.time, save.difficulty, save.seed, save.score, save.enemiesKilled,
			Label("score"), Label("eKilled"));
		PlayerShip ship = UnityEngine.Object.FindObjectsOfType<PlayerShip>().FirstOrDefault();
		if (ship != null)
			status += string.Format(" | ship health={0} pos={1} invulnrable={2}", ship.health, ship.transform.position, ship.invulnrable);
		Transition fade = UnityEngine.Object.FindObjectsOfType<Transition>().FirstOrDefault();
		AudioSource music = UnityEngine.Object.FindObjectsOfType<MusicController>().FirstOrDefault()?.audio;
		// When the fade, music or camera is missing, the null-conditional gives null, and that
		// value prints as empty.
		status += string.Format(" | fade={0:F2} music={1:F2} fov={2:F1}", fade?.GetComponent<GUITexture>().color.a,
			music?.volume, Camera.main?.fieldOfView);
		// These are the four tags that Scenes gives the friendly spawn objects.
		int pickups = new[] { "health_pu", "gun_pu_01", "gun_pu_02", "speed_boost" }.Sum(t => GameObject.FindGameObjectsWithTag(t).Length);
		status += string.Format(" | sections={0} bombs={1} turrets={2} pickups={3} shots={4}",
			Count<SpawnManager>(), Count<Bomb>(), Count<Turret>(), pickups, Count<Projectile>());
		string[] popups = Popups();
		// The popups part is added only when at least one score popup is alive.
		return status + (popups.Any() ? " | popups " + string.Join(" ", popups) : "");
	}

	/// <summary>The texts of the score popups alive, oldest first.</summary>
	public static string[] Popups() => UnityEngine.Object.FindObjectsOfType<UILabel>()
		.Where(l => l.transform.parent != null && l.transform.parent.tag == "score_master").Select(l => l.text).ToArray();
}
