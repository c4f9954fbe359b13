/*
 * Builds each scene in code by creating GameObjects, adding components and filling their fields.
 * Register binds the builders in a fixed order, so a name's index is the value of
 * Application.loadedLevel: title is 0, 1-1 is 1 and endScreen is 2. Every scene starts with
 * Common's save, fade, UI and music objects. The level adds a game controller, tagged UI targets,
 * a road spawner fed one track-section prefab, the player ship with its child parts, and a chase
 * camera. Prefabs stay out of the scene until cloned.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the game's three scenes from its real classes, with the tags and inspector values that
/// the engine's scene files would hold. Objects are plain boxes; clips and prefabs are named
/// placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This order must match the AddScene calls in Register, because Program indexes this array by
	/// Application.loadedLevel to print scene names.
	/// </summary>
	public static readonly string[] names = { "title", "1-1", "endScreen" };

	public static void Register()
	{
		Engine.AddScene(names[0], Title);
		Engine.AddScene(names[1], Level);
		Engine.AddScene(names[2], EndScreen);
	}

	/// <summary>
	/// The parent is attached before localPosition is set, so at is relative to the parent when
	/// there is one. Setting the parent afterwards would keep the world pose and change
	/// localPosition again.
	/// </summary>
	static GameObject Obj(string name, Vector3 at = default(Vector3), GameObject parent = null, bool prefab = false, string tag = "Untagged")
	{
		GameObject g = prefab ? Engine.Prefab(name) : new GameObject(name);
		g.tag = tag;
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = at;
		return g;
	}

	static GameObject Box(GameObject g, Vector3 size, bool trigger)
	{
		// The box has the given full size and is centred on the object. The trigger flag decides
		// whether contacts send OnTriggerEnter or OnCollisionEnter.
		Collider c = g.AddComponent<Collider>();
		c.size = size;
		c.isTrigger = trigger;
		return g;
	}

	/// <summary>
	/// Each name becomes a new AudioClip with only its name set. Clips(x)[0] is how a single clip
	/// is made.
	/// </summary>
	static AudioClip[] Clips(params string[] clipNames) => clipNames.Select(n => new AudioClip { name = n }).ToArray();

	/// <summary>What every scene holds: the save, the fade, the UI panel and the music.</summary>
	static void Common(string track)
	{
		Obj("Save", tag: "SAVE").AddComponent<Save>();
		GameObject fade = Obj("Transition", tag: "Transition");
		fade.AddComponent<GUITexture>();
		Transition t = fade.AddComponent<Transition>();
		t.fadeInColor = new Color(0, 0, 0, 1);
		t.fadeSpeed = 2;
		Obj("UI Root", tag: "UI").AddComponent<UIPanel>();
		Obj("Music Manager", tag: "MUSIC").AddComponent<MusicController>().track = Clips(track)[0];
	}

	static void Title()
	{
		Common("title_theme");
		GameObject cam = Obj("Main Camera", tag: "MainCamera");
		cam.AddComponent<Camera>();
		// The title and end screens both put a TitleController on the camera. Program's commands
		// find it there and tell the two scenes apart by index.
		cam.AddComponent<TitleController>();
	}

	static void EndScreen()
	{
		Common("end_theme");
		Obj("Score Label", tag: "score").AddComponent<UILabel>();
		Obj("Kills Label", tag: "eKilled").AddComponent<UILabel>();
		GameObject cam = Obj("Main Camera", tag: "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<TitleController>();
	}

	static void Level()
	{
		Common("level_theme");
		GameObject game = Obj("Game Controller", tag: "GameController");
		// Made as a prefab, so the label is not in the scene and scene searches don't find it.
		// GameController only gets a reference to it.
		GameObject drop = Obj("Score Drop Label", prefab: true);
		drop.AddComponent<UILabel>();
		game.AddComponent<GameController>().scoreDropLabel = drop;
		Obj("Score", tag: "score").AddComponent<UILabel>();
		// This object has no components. Program counts UILabels parented to an object with this
		// tag as score popups.
		Obj("Score Master", tag: "score_master");
		Obj("Score Drop", new Vector3(0, -40, 0), tag: "score_drop");
		Obj("Health Bar", tag: "health");
		GameObject sparks = Obj("UI Particles", tag: "ui_particles");
		sparks.AddComponent<ParticleSystem>();
		sparks.AddComponent<UIParticles>();

		// Behind the start, so that a new section comes 2000 to 3000 ahead of the ship.
		Obj("Road Spawn", new Vector3(0, 0, -3000)).AddComponent<RoadSpawn>().trackSections = new[] { Section() };

		// The ship starts 2.5 up and 10 forward. Its box is 2 wide, 1 high and 4 long, so the box
		// bottom is at y 2.0.
		GameObject ship = Obj("Player Ship", new Vector3(0, 2.5f, 10), tag: "Player");
		ship.AddComponent<Renderer>().material.color = new Color(0.8f, 0.8f, 0.8f, 1);
		ship.AddComponent<AudioSource>().clip = Clips("engine")[0];
		ship.AddComponent<Rigidbody>();
		ship.AddComponent<Animation>();
		// A solid box: contacts with other solid boxes send OnCollisionEnter, and contacts with
		// triggers send OnTriggerEnter.
		Box(ship, new Vector3(2, 1, 4), false);
		Obj("SFX", parent: ship).AddComponent<AudioSource>();
		PlayerShip p = ship.AddComponent<PlayerShip>();
		// There are three detector children, two at the front corners and one at the back. Each
		// sits 0.6 below the ship's centre, just under the box bottom at -0.5.
		p.groundDetectors = new[] { new Vector3(-1, -0.6f, 1.5f), new Vector3(1, -0.6f, 1.5f), new Vector3(0, -0.6f, -1.5f) }
			.Select(at => Obj("Ground Detector", at, ship).transform).ToArray();
		// Two guns sit at x -1 and 1, 2.5 forward, which is half a unit past the box front at 2.
		p.gunLocations = new[] { -1, 1 }.Select(x => Obj("Gun", new Vector3(x, 0, 2.5f), ship).transform).ToArray();
		p.engineLight = Obj("Engine Light", new Vector3(0, 0, -2.5f), ship).AddComponent<Light>();
		ParticleSystem engine = Obj("Engine Particles", new Vector3(0, 0, -2.5f), ship).AddComponent<ParticleSystem>();
		engine.startColor = new Color(0.3f, 0.5f, 1, 1);
		p.engineParticles = new[] { engine };
		// All three projectile prefabs are triggers with velocity 400. The third has a lifeTime of
		// 1 instead of 2, and the first and third share the tag f_proj.
		p.projectile = new[] { Shot("Laser", "f_proj", 400, 2, true), Shot("Rainbow Shot", "rainbow_proj", 400, 2, true), Shot("Beam", "f_proj", 400, 1, true) };
		p.lazerSound = Clips("laser", "rainbow_laser", "beam");
		p.dmgSounds = Clips("hit_1", "hit_2");
		p.deathSounds = Clips("blast_1", "blast_2");
		p.finalExplosionSound = Clips("final_explosion")[0];
		p.powerupSounds = Clips("health_up", "gun_up", "super_up", "speed_up");
		p.lowHealthSound = Clips("low_health")[0];
		p.deathParticles = new[] { Obj("Death Blast", prefab: true) };
		p.finalExplosion = Obj("Final Explosion", prefab: true);
		p.shipFBSpeed = 100;
		p.shipStrafeSpeed = 20;
		p.tiltDegree = 15;
		p.shipMomentum = 0.5f;
		p.brakePower = 2;
		p.hoverDistance = 2;
		p.fallSpeed = 10;
		p.heightRecovery = 5;

		// The camera is a child at the rig's origin, so it follows whatever ChaseCamera does to
		// the rig.
		GameObject rig = Obj("Camera Rig", new Vector3(0, 5.5f, 0), tag: "cam");
		ChaseCamera chase = rig.AddComponent<ChaseCamera>();
		chase.viewTarget = ship.transform;
		chase.positionAdjust = new Vector3(0, 3, -10);
		chase.angleAdjust = new Vector3(10, 0, 0);
		GameObject cam = Obj("Main Camera", parent: rig, tag: "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<Animation>();
	}

	static GameObject Shot(string name, string tag, float velocity, float lifeTime, bool trigger)
	{
		// Every shot is a 1 by 1 by 8 box prefab whose Projectile receives the velocity and
		// lifeTime.
		GameObject s = Box(Obj(name, prefab: true, tag: tag), new Vector3(1, 1, 8), trigger);
		Projectile p = s.AddComponent<Projectile>();
		p.velocity = velocity;
		p.lifeTime = lifeTime;
		return s;
	}

	/// <summary>A ground box 1000 long with four spawn locations down its middle.</summary>
	static GameObject Section()
	{
		GameObject s = Obj("Track Section", prefab: true);
		// Placed relative to the section, the ground is centred at z 500 with length 1000, so it
		// spans z 0 to 1000. Centred at y -0.5 with height 1, its top lies at y 0.
		Box(Obj("Ground", new Vector3(0, -0.5f, 500), s, true), new Vector3(40, 1, 1000), false);
		SpawnManager spawns = s.AddComponent<SpawnManager>();
		// Spawn locations sit at z 200, 400, 600 and 800, 2.5 up, each with a TrackData for its
		// occupied flag.
		spawns.spawnLocations = new[] { 200, 400, 600, 800 }.Select(z =>
		{
			GameObject at = Obj("Spawn Location", new Vector3(0, 2.5f, z), s, true);
			at.AddComponent<TrackData>();
			return at.transform;
		}).ToArray();
		// The bomb and the turret share one explosion prefab, one sound prefab and one hit clip.
		GameObject boom = Obj("Explosion", prefab: true), bang = Obj("Explosion Sound", prefab: true);
		AudioClip hit = Clips("hit_confirm")[0];

		Bomb bomb = Box(Obj("Bomb", prefab: true), new Vector3(4, 4, 4), true).AddComponent<Bomb>();
		bomb.explosionParticles = boom;
		bomb.explosionSound = bang;
		bomb.hitComfirmSound = hit;

		GameObject turretBase = Obj("Turret Base", prefab: true);
		// The turret's collider and Turret script sit on the head child. The spawner is given the
		// base, the root of both.
		GameObject head = Box(Obj("Turret", new Vector3(0, 0.5f, 0), turretBase, true), new Vector3(4, 6, 4), true);
		Turret turret = head.AddComponent<Turret>();
		turret.trackingTurret = true;
		turret.activationDistance = 600;
		turret.rateOfFire = 1.5f;
		turret.fireLocations = new[] { Obj("Fire Location", new Vector3(0, 0, 4), head, true).transform };
		// Unlike the player's shots, enemy shots are solid boxes: slower at 150, and they last 6.
		turret.projectile = Shot("Enemy Shot", "e_proj", 150, 6, false);
		turret.explosionParticles = boom;
		turret.explosionSound = bang;
		turret.hitComfirmSound = hit;

		spawns.enemySpawnObjects = new[] { bomb.gameObject, turretBase };
		// Pickups are identical trigger boxes that differ only by tag.
		spawns.friendlySpawnObjects = new[] { "health_pu", "gun_pu_01", "gun_pu_02", "speed_boost" }
			.Select(tag => Box(Obj("Pickup", prefab: true, tag: tag), new Vector3(3, 3, 3), true)).ToArray();
		// Every section clone carries a DistanceDespawn with distance 3000.
		s.AddComponent<DistanceDespawn>().destroyDistance = 3000;
		return s;
	}
}
