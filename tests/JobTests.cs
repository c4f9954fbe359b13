/*
 * Each test drives the game only through Play's helpers: it loads a scene, types commands through
 * Do, advances simulated time with "run" commands that carry key and axis input, and then asserts
 * on live objects found by tag or type. The base constructor resets the engine and loads the title
 * before every test. Run lengths are picked to land just before or just after the moments the
 * asserts check.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of ../shared/jobs.md, in its order.</summary>
public class JobTests : Play
{
	/// <summary>
	/// A slider value of 0.37 is expected to become difficulty 3, and a section spawned at that
	/// difficulty then carries enemy odds 8 and friendly odds 4.
	/// </summary>
	[Fact]
	public void DifficultySliderSetsTheSpawnOddsOfNewSections()
	{
		Do("slider 0.37");
		Assert.Equal(3, Save.difficulty);
		Level(Save.difficulty);
		SpawnManager section = Object.FindObjectsOfType<SpawnManager>()[0];
		Assert.Equal(8, section.enemySpawnProbability);
		Assert.Equal(4, section.friendlySpawnProbability);
	}

	/// <summary>
	/// Plays one run from the title with the given seed and returns a fingerprint of every enemy
	/// and pickup (name, tag and position, joined by ";"). It resets the engine itself because one
	/// test calls it several times.
	/// </summary>
	static string Layout(string seed)
	{
		Engine.Reset();
		Engine.LoadLevel("title");
		Do("slider 0.5");
		Do("seed " + seed);
		Do("start");
		// 2.1 s clears the title's fade, which loads level 1 between 2 and 2.1 s after "start".
		Do("run 2.1");
		Ship.transform.position = new Vector3(0, 2.5f, 3000);
		Do("run 0.1");
		return string.Join(";", Spawned().Select(t => t.gameObject.name + t.tag + t.position));
	}

	[Fact]
	public void SeedMakesTheRunRepeatable()
	{
		// Empty seed text is expected to give -1, and non-numeric text "abc" to give 0.
		Do("seed ");
		Assert.Equal(-1, Save.seed);
		Do("seed abc");
		Assert.Equal(0, Save.seed);
		string layout = Layout("42");
		// Without this check, two empty layouts would compare equal and pass trivially.
		Assert.Contains("Pickup", layout + Layout("43"));
		Assert.Equal(layout, Layout("42"));
		Assert.NotEqual(layout, Layout("43"));
	}

	[Fact]
	public void PlayButtonFadesOutResetsTheStatsAndLoadsTheLevel()
	{
		Transform cam = Find<Transform>("MainCamera");
		Save.score = 9;
		Save.enemiesKilled = 2;
		// Lets the title's fade-in finish before "start" begins the fade-out.
		Do("run 1");
		Do("start");
		Do("run 1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Fade > 0.5f);
		// The camera is expected to have moved beyond z 15 and rolled more than 5 degrees during
		// the fade-out.
		Assert.True(cam.position.z > 15 && cam.eulerAngles.z > 5);
		Do("run 1.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, Save.score + Save.enemiesKilled);
	}

	[Fact]
	public void EndScreenShowsTheScoreAndItsButtonLoadsTheTitle()
	{
		Save.score = 1234;
		Save.enemiesKilled = 5;
		Engine.LoadLevel("endScreen");
		Do("run 0.1");
		// The score is padded to nine digits and kills to four: 1234 becomes "000001234" and 5
		// becomes "0005".
		Assert.Equal("000001234", Find<UILabel>("score").text);
		Assert.Equal("0005", Find<UILabel>("eKilled").text);
		Do("title");
		// The title loads between 1.9 and 2.1 s after the button press.
		Do("run 1.9");
		Assert.True(Fade > 0.9f);
		Do("run 0.2");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SaveSurvivesLoadsAndEscapeQuits()
	{
		Save first = Save;
		Level();
		Assert.False(Screen.showCursor);
		Engine.LoadLevel("endScreen");
		Assert.True(Screen.showCursor);
		// The Save from the title is the same object after two loads, and only one object is
		// tagged SAVE.
		Assert.Same(first, Find<Save>("SAVE"));
		Assert.Single(GameObject.FindGameObjectsWithTag("SAVE"));
		Do("run 1 escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ScenesFadeInAndMusicFadesOutAtGameOver()
	{
		Do("run 1");
		Assert.True(Fade < 0.2f);
		Assert.Equal(1, Find<UIPanel>("UI").alpha, 3);
		Assert.Equal(1, Find<AudioSource>("MUSIC").volume, 3);
		Level();
		Assert.Equal(1, Find<UIPanel>("UI").alpha);
		Do("run 1");
		Game.gameOver = true;
		// Music is expected to be near half volume 3.26 s after game over.
		Do("run 3.26");
		Assert.InRange(Find<AudioSource>("MUSIC").volume, 0.45f, 0.55f);
	}

	[Fact]
	public void ShipThrottlesCoastsBrakesAndStrafes()
	{
		Level();
		// After 2 s of full throttle, the engine light and the sound pitch have risen.
		Do("run 2 v=1");
		float z = Ship.transform.position.z;
		Assert.True(Ship.engineLight.intensity > 4 && Ship.audio.pitch > 1);
		Do("run 1");
		Assert.InRange(Ship.transform.position.z - z, 30, 80);
		z = Ship.transform.position.z;
		// Braking still moves the ship 1 to 50 units and drops the pitch to 0.1. A further 2 s of
		// braking leaves z unchanged, so the ship never reverses.
		Do("run 3 v=-1");
		Assert.InRange(Ship.transform.position.z - z, 1, 50);
		Assert.Equal(0.1f, Ship.audio.pitch, 2);
		z = Ship.transform.position.z;
		Do("run 2 v=-1");
		Assert.Equal(z, Ship.transform.position.z, 2);
		Do("run 1 h=1");
		// One second of full strafe moves the ship about 20 units sideways and rolls it 14 to 15.1
		// degrees.
		Assert.InRange(Ship.transform.position.x, 19, 21);
		Assert.InRange(Ship.transform.eulerAngles.z, 14, 15.1f);
	}

	[Fact]
	public void ShipHoversOverTheTrackAndFallsOffItToDeath()
	{
		Level();
		Do("run 2 v=1");
		Assert.InRange(Ship.transform.position.y, 2, 2.5f);
		// Strafing off the track drops the ship below y 2, and 2 more seconds of falling take its
		// health to 0.
		Do("run 2 h=1");
		Assert.True(Ship.transform.position.y < 2);
		Do("run 2");
		Assert.Equal(0, Ship.health);
	}

	[Fact]
	public void ChaseCameraFollowsHeightAndDistanceButNotStrafing()
	{
		Level();
		Transform rig = Find<Transform>("cam");
		Do("run 6 v=1 h=0.15");
		Assert.True(Ship.transform.position.x > 15);
		// The rig keeps x at 0 while the ship is more than 15 to the side. It stays 10 to 40 units
		// behind and about 3 units above.
		Assert.Equal(0, rig.position.x);
		Assert.InRange(Ship.transform.position.z - rig.position.z, 10, 40);
		Assert.InRange(rig.position.y - Ship.transform.position.y, 2.9f, 3.1f);
		Assert.True(Camera.main.fieldOfView > 80);
		Ship.health = 0;
		Do("run 1");
		// Once health is 0, the death camera takes over and follows the ship sideways.
		Assert.True(rig.GetComponent<ChaseCamera>().deathCam);
		Assert.True(rig.position.x > 10);
	}

	[Fact]
	public void WeaponsFireVolleysRainbowShotsAndTheSuperCannon()
	{
		Level();
		Do("run 0.1 space");
		Projectile[] volley = Object.FindObjectsOfType<Projectile>();
		// One press fires a volley of two shots. These pass z 350 within 1 s and are gone after 2
		// s.
		Assert.Equal(2, volley.Length);
		Do("run 1");
		Assert.True(volley[0].transform.position.z > 350);
		Do("run 1");
		Assert.Empty(Object.FindObjectsOfType<Projectile>());
		Spawn("gun_pu_01", 0);
		Do("run 0.1");
		Do("run 0.1 space");
		Assert.Single(GameObject.FindGameObjectsWithTag("rainbow_proj"));
		Spawn("gun_pu_02", 0);
		Do("run 0.1");
		string sounds = Output(() => Do("run 3 space"));
		// With the second gun pickup, 3 s of space plays the beam sound 50 times.
		Assert.Equal(50, sounds.Split('\n').Count(l => l == "sound: beam"));
	}

	[Fact]
	public void PickupsHealAndBoostForPointsWithPopupsAndParticles()
	{
		Level();
		Ship.health = 5;
		Spawn("health_pu", 0);
		Do("run 0.1");
		// Health goes from 5 to 8 and one "+25!" popup appears, with green sparks.
		Assert.Equal(8, Ship.health);
		Assert.Equal(new[] { "+25!" }, Popups());
		ParticleSystem sparks = Find<ParticleSystem>("ui_particles");
		Assert.True(sparks.enableEmission);
		Assert.Equal(Color.green, sparks.startColor);
		Do("run 1");
		Spawn("speed_boost", 0);
		Do("run 0.04 v=1");
		// A boost makes the ship invulnerable within 0.04 s and removes the pickup. The effect
		// ends within another 0.3 s.
		Assert.True(Ship.invulnrable);
		Assert.Empty(GameObject.FindGameObjectsWithTag("speed_boost"));
		Do("run 0.3 v=1");
		Assert.False(Ship.invulnrable);
	}

	[Fact]
	public void DamageFromShotsBombsAndRammingWarnsAndScalesTheHealthBar()
	{
		Level();
		Object.Instantiate(Prefab("Turret Base").transform.FindChild("Turret").GetComponent<Turret>().projectile, Ship.transform.position, Quaternion.identity);
		Do("run 0.1");
		// The expected damage is 1 from a turret shot (10 to 9), 2 from a bomb (9 to 7) and 2 from
		// ramming a turret (7 to 5).
		Assert.Equal(9, Ship.health);
		Spawn("Bomb", 4);
		Do("run 0.1");
		Assert.Equal(7, Ship.health);
		Spawn("Turret Base", 0);
		Do("run 0.1");
		Assert.Equal(5, Ship.health);
		Spawn("speed_boost", 0);
		Do("run 0.02");
		Spawn("Bomb", 4);
		Do("run 0.02");
		// A bomb hit during a speed boost does no damage.
		Assert.Equal(5, Ship.health);
		Ship.health = 3;
		string sounds = Output(() => Do("run 2.2"));
		Assert.Equal(4, sounds.Split('\n').Count(l => l == "sound: low_health"));
		// At health 3, 2.2 s play the warning 4 times, and the bar's x scale is 0.3, which is
		// health divided by 10.
		Assert.InRange(Find<Transform>("health").localScale.x, 0.3f, 0.31f);
	}

	[Fact]
	public void DeathTumblesExplodesSavesTheScoreAndEndsTheGame()
	{
		Level();
		Do("run 2 v=1");
		Ship.health = 0;
		Do("run 1");
		// A dead ship has gravity turned on, so it tumbles before exploding.
		Assert.True(Ship.rigidbody.useGravity);
		Do("run 2.1");
		Assert.Null(GameObject.FindGameObjectWithTag("Player"));
		Assert.True(Game.gameOver);
		Assert.True(Save.score > 0);
		Assert.Equal(Game.score, Save.score);
		Do("run 3.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Fade > 0.5f);
		// The scene is still level 1 and fading 3.5 s after the explosion, then reaches index 2
		// about 1.6 s later.
		Do("run 1.6");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void ScoreIsDistanceAndCombatPointsWithPopups()
	{
		Level();
		float start = Ship.transform.position.z;
		Do("run 3 v=1");
		float distance = Ship.transform.position.z - start;
		// Score is about a quarter of the distance flown, within one point.
		Assert.InRange(Game.score, distance * 0.25f - 1, distance * 0.25f + 1);
		Assert.Equal(Game.score.ToString("000000000"), Find<UILabel>("score").text);
		int before = Game.score;
		Game.AwardPoints(500, 1);
		Game.AwardPoints(500, 2);
		Assert.Equal(new[] { "+500!", "(2x!)+500!" }, Popups());
		Assert.Equal(Color.cyan, Object.FindObjectsOfType<UILabel>().Last().color);
		Do("run 0.02");
		// Two awards of 500, the second at 2x, add at least 500 + 1000 = 1500.
		Assert.True(Game.score >= before + 1500);
		Do("run 2");
		Assert.Empty(Popups());
	}

	[Fact]
	public void TrackKeepsComingAheadAndGoesBehind()
	{
		Level();
		Object.FindObjectsOfType<RoadSpawn>()[0].safeSpawn = true;
		// The first three sections are expected to spawn nothing.
		Assert.Equal(3, Object.FindObjectsOfType<SpawnManager>().Count(s => s.noSpawning));
		Do("run 90 v=1");
		Assert.True(Ship.transform.position.z > 8000);
		Assert.InRange(Ship.transform.position.y, 2, 2.5f);
		Assert.InRange(Object.FindObjectsOfType<SpawnManager>().Length, 4, 6);
		// After 90 s past z 8000, 4 to 6 sections remain, and none is more than 4000 behind the
		// ship.
		Assert.DoesNotContain(Object.FindObjectsOfType<SpawnManager>(), s => s.transform.position.z < Ship.transform.position.z - 4000);
	}

	[Fact]
	public void EveryLocationOfANewSectionRollsForOneObject()
	{
		Level(10);
		Ship.transform.position = new Vector3(0, 2.5f, 1000);
		Do("run 0.1");
		Transform[] objects = Spawned();
		// At difficulty 10, the new section's objects sit at z 3200 to 3800, 200 apart. None is a
		// pickup, and every location beyond z 3000 is occupied.
		Assert.Equal(new[] { 3200f, 3400, 3600, 3800 }, objects.Select(t => t.position.z));
		Assert.DoesNotContain(objects, t => t.gameObject.name == "Pickup");
		Assert.All(Object.FindObjectsOfType<TrackData>().Where(d => d.transform.position.z > 3000), d => Assert.True(d.occupied));
	}

	[Fact]
	public void BombDetonatesNearTheShipOrIsShotDownForPoints()
	{
		Level();
		Spawn("Bomb", 300);
		Do("run 1 space");
		Assert.Empty(Object.FindObjectsOfType<Bomb>());
		Assert.Equal(1, Save.enemiesKilled);
		Spawn("gun_pu_01", 0);
		Do("run 0.1");
		Spawn("Bomb", 300);
		Do("run 1 space");
		Assert.Empty(Object.FindObjectsOfType<Bomb>());
		Assert.Equal(2, Save.enemiesKilled);
		// With the first gun pickup, the second kill pays 500 at 2x.
		Assert.Single(Popups(), "(2x!)+500!");
		Spawn("Bomb", 100);
		Do("run 3 v=1");
		// A bomb that reaches the ship costs 2 health and counts no kill.
		Assert.Equal(8, Ship.health);
		Assert.Equal(2, Save.enemiesKilled);
	}

	[Fact]
	public void TurretFiresAtTheShipInRangeAndDiesToOneHitOrARam()
	{
		Level();
		Spawn("Turret Base", 500);
		Do("run 1.6");
		GameObject shot = GameObject.FindGameObjectWithTag("e_proj");
		Vector3 toShip = (Ship.transform.position - shot.transform.position).normalized;
		// The turret's shot points at the ship to within 0.01.
		Assert.True(Vector3.Distance(shot.transform.forward, toShip) < 0.01f);
		Do("run 3.4");
		Assert.Equal(9, Ship.health);
		Do("run 1.5 space");
		Assert.Empty(Object.FindObjectsOfType<Turret>());
		Assert.Equal(1, Save.enemiesKilled);
		Spawn("Turret Base", 30);
		// A turret 30 units ahead, rammed at full throttle, dies and counts as the second kill.
		Do("run 1.4 v=1");
		Assert.Empty(Object.FindObjectsOfType<Turret>());
		Assert.Equal(2, Save.enemiesKilled);
	}
}
