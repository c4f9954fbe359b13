using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on the example's title scene, with the engine's state anew.</summary>
public abstract class Play
{
	static Play() => Scenes.Register();

	protected Play()
	{
		Engine.Reset();
		Engine.LoadLevel("title");
		Engine.RunStarts();
	}

	/// <summary>A command typed at the start; it must not be refused.</summary>
	protected static string Do(string command)
	{
		string status = Program.Command(command);
		Assert.DoesNotContain("error", status);
		return status;
	}

	protected static Save Save => Save.saveState;
	protected static T Find<T>(string tag) where T : Component => GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	protected static PlayerShip Ship => Find<PlayerShip>("Player");
	protected static GameController Game => Find<GameController>("GameController");
	protected static float Fade => Find<GUITexture>("Transition").color.a;

	protected static string[] Popups() => Program.Popups();

	/// <summary>Level "1-1" at the difficulty, its first frames run: the starting sections are down.</summary>
	protected static void Level(int difficulty = 0)
	{
		Save.difficulty = difficulty;
		Engine.LoadLevel("1-1");
		Do("run 0.1");
	}

	/// <summary>A track section's enemy or pickup prefab, by name or tag.</summary>
	protected static GameObject Prefab(string key)
	{
		SpawnManager s = Object.FindObjectsOfType<RoadSpawn>()[0].trackSections[0].GetComponent<SpawnManager>();
		return s.enemySpawnObjects.Concat(s.friendlySpawnObjects).First(p => p.name == key || p.tag == key);
	}

	/// <summary>The enemies and pickups in the scene.</summary>
	protected static Transform[] Spawned() => Object.FindObjectsOfType<Transform>()
		.Where(t => t.parent == null && new[] { "Bomb", "Turret Base", "Pickup" }.Contains(t.gameObject.name)).ToArray();

	protected static GameObject Spawn(string key, float ahead) =>
		(GameObject)Object.Instantiate(Prefab(key), Ship.transform.position + new Vector3(0, 0, ahead), Quaternion.identity);

	protected static string Output(Action act)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { act(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
