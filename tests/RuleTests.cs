/*
 * Each test sets one edge case by changing a prefab, the save object or the ship's health, then
 * checks the outcome with the same helpers as the job tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
	/// <summary>
	/// Moves the ship to z 1000 and runs a frame. The last SpawnManager found is taken as the new
	/// section.
	/// </summary>
	static SpawnManager NewSection()
	{
		Ship.transform.position = new Vector3(0, 2.5f, 1000);
		Do("run 0.1");
		return Object.FindObjectsOfType<SpawnManager>().Last();
	}

	[Fact]
	public void DifficultyOutsideTheTableFallsBackToEvenOdds()
	{
		Level(11);
		SpawnManager prefab = Object.FindObjectsOfType<RoadSpawn>()[0].trackSections[0].GetComponent<SpawnManager>();
		prefab.enemySpawnProbability = prefab.friendlySpawnProbability = 3;
		SpawnManager section = NewSection();
		// At difficulty 11, the prefab's odds of 3 become 10 and 10.
		Assert.Equal(10, section.enemySpawnProbability);
		Assert.Equal(10, section.friendlySpawnProbability);
	}

	[Fact]
	public void WithoutASaveObjectSpawnsKeepTheInspectorOddsAndEnemiesGoOn()
	{
		Level();
		Object.FindObjectsOfType<RoadSpawn>()[0].trackSections[0].GetComponent<SpawnManager>().enemySpawnProbability = 1;
		Object.DestroyImmediate(Save.gameObject);
		string log = Output(() => NewSection());
		Assert.Contains("No save object found!", log);
		Assert.Contains("Refusing to target", log);
		// With no save object, the prefab's enemy odds of 1 hold, so all four locations get an
		// enemy. None of them hurts the ship within 1 s.
		Assert.Equal(4, Object.FindObjectsOfType<Bomb>().Length + Object.FindObjectsOfType<Turret>().Length);
		Do("run 1 v=1");
		Assert.Equal(10, Ship.health);
	}

	[Fact]
	public void HealthPickupIsCappedAndRefusedByADyingShip()
	{
		Level();
		Ship.health = 8;
		Spawn("health_pu", 0);
		Do("run 0.1");
		// Healing from 8 stops at 10. A ship at 0 health leaves the pickup in the scene.
		Assert.Equal(10, Ship.health);
		Ship.health = 0;
		Do("run 0.1");
		Spawn("health_pu", 0);
		Do("run 0.1");
		Assert.Equal(0, Ship.health);
		Assert.Single(GameObject.FindGameObjectsWithTag("health_pu"));
	}

	[Fact]
	public void SpeedBoostDoesNotStack()
	{
		Level();
		Spawn("speed_boost", 0);
		Do("run 0.02 v=1");
		Spawn("speed_boost", 0);
		Do("run 0.02 v=1");
		Assert.Single(GameObject.FindGameObjectsWithTag("speed_boost"));
		// A second boost taken during the first stays in the scene, and only one "+750!" popup
		// appears.
		Assert.Equal(new[] { "+750!" }, Popups());
	}

	[Fact]
	public void BombShotDownAsItReachesTheShipOnlyDetonatesOnTheShip()
	{
		Level();
		Spawn("Bomb", 4).GetComponent<Bomb>().health = 0;
		Do("run 0.02");
		// A bomb at 0 health that reaches the ship still costs 2 health, but gives no kill and no
		// popup.
		Assert.Equal(8, Ship.health);
		Assert.Equal(0, Save.enemiesKilled);
		Assert.Empty(Popups());
	}

	[Fact]
	public void TurretRammingADyingShipPaysFiveTimes()
	{
		Level();
		Ship.health = 0;
		Do("run 0.1");
		Spawn("Turret Base", 0);
		Do("run 0.02");
		// Ramming a turret while dying pays 1000 at 5x and leaves health at 0.
		Assert.Equal(new[] { "(5x!)+1000!" }, Popups());
		Assert.Equal(0, Ship.health);
	}
}
