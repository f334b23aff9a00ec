using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the objects and components that a scene would hold, with their
/// inspector values and references, keeps prefabs inactive, and plays them through the stand-in.
/// </summary>
public static class Scenes
{
	static GameObject Make(string name, float x, float y, float z, Transform parent = null, float scale = 1)
	{
		var g = new GameObject(name);
		// The parent is assigned while the new object still sits at the world origin, and that
		// setter keeps the world position. Setting localPosition afterwards makes x, y and z
		// relative to the parent. In the other order the numbers would become world coordinates,
		// and a muzzle at 0.8 would no longer sit 0.8 along its reticle.
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localScale = new Vector3(scale, scale, scale);
		return g;
	}

	static GameObject Prefab(string name, float scale = 1)
	{
		var g = Make(name, 0, 0, 0, null, scale);
		// Inactive objects are left out of Engine's frames and out of Find, Count and
		// FindObjectsOfType, so a prefab never runs Start or Update itself. Instantiate makes its
		// clones active.
		g.SetActive(false);
		return g;
	}

	/// <summary>A shooter: a body that carries the colour, a reticle with its dot and muzzle.</summary>
	static GameObject Shooter(GameObject g, out GameObject body, out Transform reticle, out Transform muzzle)
	{
		body = Make("Body", 0, 0, 0, g.transform);
		body.AddComponent<Renderer>();
		reticle = Make("Reticle", 0, 0, 0, g.transform).transform;
		// The muzzle hangs under the reticle rather than the shooter, so it turns with the reticle
		// and stays 0.8 units out along the reticle's own x axis.
		muzzle = Make("Muzzle", 0.8f, 0, 0, reticle).transform;
		g.AddComponent<Rigidbody>();
		g.AddComponent<SphereCollider>();
		g.AddComponent<AudioSource>();
		return g;
	}

	public static void Arena()
	{
		var camera = Make("Main Camera", 0, 10, 0);
		camera.tag = "MainCamera";
		// Turned 90 degrees about x, the camera's forward (0, 0, 1) becomes (0, -1, 0), so from y
		// 10 it looks straight down on the x-z plane where the arena is laid out.
		camera.transform.eulerAngles = new Vector3(90, 0, 0);
		var cam = camera.AddComponent<Camera>();

		var hit = Prefab("LazerHit");
		hit.AddComponent<KillOff>();
		var bit = Prefab("ExplosionBit", 0.1f);
		bit.AddComponent<Renderer>();
		bit.AddComponent<Rigidbody>();
		bit.AddComponent<ExplosionBitFade>();
		var bullet = Prefab("Bullet", 0.2f);
		bullet.tag = "Bullet";
		bullet.AddComponent<SphereCollider>();
		var shot = bullet.AddComponent<Bullet>();
		shot.speed = 12;
		// A reference to an object outside the cloned hierarchy is copied as it is, so every
		// Bullet clone points at this one inactive LazerHit prefab.
		shot.lazerHitObject = hit;

		var enemy = Shooter(Prefab("Enemy"), out var enemyBody, out var enemyReticle, out var enemyMuzzle);
		enemy.layer = 10;
		var ai = enemy.AddComponent<BasicAI>();
		ai.playerForce = 20;
		ai.health = 5;
		ai.reticle = enemyReticle;
		ai.muzzle = enemyMuzzle;
		ai.bullet = bullet;
		ai.baseFireRate = 0.5f;
		// The body, reticle and muzzle sit inside the enemy prefab, so each Instantiate points
		// these fields at the clone's own children. The bullet and explosionBit stay shared
		// prefabs.
		ai.rootMaterialObj = enemyBody;
		ai.explosionBit = bit;

		// Unlike the enemy, the player comes from Make, so it is active from the first frame and
		// can be found by name.
		var player = Shooter(Make("Player", 0, 0, 0), out var body, out var reticle, out var muzzle);
		player.AddComponent<Animator>();
		player.AddComponent<Player_Controller>();
		var controller = player.AddComponent<New_Controller>();
		controller.playerForce = 50;
		controller.reticle = reticle;
		// The dot is made here rather than in Shooter, so only the player's reticle gets one, one
		// unit out, beyond the muzzle at 0.8.
		controller.retDot = Make("RetDot", 1, 0, 0, reticle).transform;
		controller.muzzle = muzzle;
		controller.bullet = bullet;
		controller.cam = cam;
		controller.rootMaterialObj = body;
		controller.explosionBit = bit;

		var box = Make("EvilBox", 5, 0, 0);
		box.AddComponent<Renderer>();
		box.AddComponent<SphereCollider>();
		box.AddComponent<AudioSource>();
		var evil = box.AddComponent<EvilBox>();
		evil.rootMaterialObj = box;
		evil.explosionBit = bit;

		var poi = Make("POI", 0, 0, 6, null, 4);
		poi.tag = "POI_Outer";
		poi.AddComponent<SphereCollider>().isTrigger = true;
		poi.AddComponent<PointOfInterest>();

		// Both spawn points share the name Spawn and differ only in position. GameObject.Find by
		// that name would return just the first, while the tag reaches both.
		Make("Spawn", -12, 0, -6).tag = "Spawn";
		Make("Spawn", 12, 0, 10).tag = "Spawn";
		Make("Spawner", 0, 0, 0).AddComponent<SpawnEnemies>().enemyPrefab = enemy;

		// The inner Make runs first and creates Light Root at the origin. The sun then sits 5
		// units above it, and PlayArena reads the root's angles through sun.transform.parent.
		var sun = Make("Sun", 0, 5, 0, Make("Light Root", 0, 0, 0).transform);
		sun.AddComponent<Light>();
		sun.AddComponent<GlobalLight>();
		var overlay = Make("Health Overlay", 0, 9, 0);
		overlay.AddComponent<Renderer>();
		overlay.AddComponent<HealthIndicator>();
	}

	static GameObject Block(string name)
	{
		var g = Prefab(name);
		g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		return g;
	}

	static Tile TilePrefab(string name, params (GameObject tile, double bias)[] bases)
	{
		var tile = Block(name).AddComponent<Tile>();
		// Each (tile, bias) pair becomes one tileStruct, in order. Ground gets grass with bias 3,
		// then dirt with bias 1, and Road gets only dirt with 1.
		tile.@base = bases.Select(b => new tileStruct { tile = b.tile, bias = b.bias }).ToArray();
		return tile;
	}

	public static void Map()
	{
		// Left unrotated, this camera's forward is +z, so from z -10 it faces the x-y plane where
		// the map's objects are placed.
		var camera = Make("Main Camera", 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<BasicCamera>().speed = 2;
		var oblique = camera.AddComponent<cam_oblique>();
		oblique.horizObl = 0.2f;
		oblique.vertObl = 0.1f;

		GameObject grass = Block("Grass"), dirt = Block("Dirt");
		var map = Make("Map", 0, 0, 0);
		var tileset = map.AddComponent<TileSet>();
		tileset.dryGround = new[] { TilePrefab("Ground", (grass, 3), (dirt, 1)) };
		tileset.roads = new[] { TilePrefab("Road", (dirt, 1)) };
		var chunked = map.AddComponent<BetterRandom>();
		chunked.mapWidth = 100;
		chunked.mapHeight = 10;
		chunked.chunkSize = 10;
		chunked.tileset = tileset;
		chunked.loadingObject = Make("Loading", 0, 0, 0);

		var noise = Make("Noise Map", 0, 0, 0);
		// Count matches names exactly, and a clone is named after its source plus (Clone). Clones
		// of this Grass prefab and of the one made above are therefore counted together.
		noise.AddComponent<TilePalette>().exteriorTiles = new[] { Block("Sand"), Block("Grass"), Block("Water") };
		var random = noise.AddComponent<RandomMap>();
		random.width = 20;
		random.height = 10;

		Make("Height Map", 0, 0, 0).AddComponent<CreateMap>().visualObject = Prefab("Block");
		var level = Make("Level", 0, 0, 0).AddComponent<Build_Level>();
		level.levelWidth = 6;
		level.levelHeight = 4;
		level.ground = Prefab("Floor");
		var room = Make("Room", 0, 0, 0).AddComponent<LoadRoom>();
		room.filePath = "Rooms/Room.txt";
		room.tile = Prefab("RoomTile");
		room.edge = Prefab("RoomEdge");
		room.wall = Prefab("RoomWall");

		var player = Make("Player", 2, 2, 0);
		// The velocity (4, 3, 0) has magnitude 5, since 4 squared plus 3 squared is 25.
		player.AddComponent<Rigidbody>().velocity = new Vector3(4, 3, 0);
		var follow = Make("Follow Camera", 0, 0, -10);
		var main = follow.AddComponent<MainCamera>();
		main.cam = follow.AddComponent<Camera>();
		main.player = player.transform;
	}

	/// <summary>
	/// Only the active scene is searched, so inactive prefabs are never counted, only their clones,
	/// which carry the (Clone) suffix.
	/// </summary>
	static int Count(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);

	public static int Main(string[] args)
	{
		// With no arguments, FirstOrDefault gives null, which falls to the usage branch and exit
		// code 1.
		string scene = args.FirstOrDefault();
		if (scene == "arena")
		{
			Arena();
			PlayArena();
		}
		else if (scene == "map")
		{
			Map();
			PlayMap();
		}
		else
		{
			Console.WriteLine("usage: dotnet run --project example -- arena|map");
			return 1;
		}
		Console.WriteLine("--- report ---");
		report.ForEach(Console.WriteLine);
		return 0;
	}

	static readonly List<string> report = new List<string>();
	/// <summary>
	/// The label is left-aligned in 22 characters, so "evil box", 8 characters long, is followed by
	/// 14 spaces before the separating space and the text.
	/// </summary>
	static void Report(string what, string text) => report.Add($"{what,-22} {text}");

	static void PlayArena()
	{
		// Find returns null for a name that is missing or inactive, so this needs Arena to have
		// run first. Otherwise GetComponent below throws NullReferenceException.
		var player = GameObject.Find("Player");
		var controller = player.GetComponent<New_Controller>();
		var box = GameObject.Find("EvilBox").GetComponent<EvilBox>();
		var poi = GameObject.Find("POI").GetComponent<PointOfInterest>();
		var cam = controller.cam;

		// The player looks east at the box and fires, then walks north into the point of interest
		// while aiming, then lets go.
		Input.SetAxis("LookHorizontal", 1);
		Input.SetAxis("RightTrigger", 1);
		// Input keeps each value until it is set again, so these axes stay held through all 75
		// frames of 0.02 seconds that 1.5 seconds makes.
		Engine.Run(1.5f);
		// The test on box uses the implicit bool conversion, which is false once Engine has
		// destroyed it, while health can still be read from the object.
		Report("evil box", $"health {box.health} of 10, " + (box ? "still standing" : "burst and removed"));
		Report("hit effects", $"{Count("LazerHit(Clone)")} left where bullets hit");
		Report("aim and fire", $"reticle shown {controller.reticle.gameObject.activeSelf}, dot at x {controller.retDot.localPosition.x:F2}, bullets in flight {Count("Bullet(Clone)")}, gun sound {player.GetComponent<AudioSource>().isPlaying}");
		Report("camera zoom", $"size {cam.orthographicSize:F2} while looking");

		Input.SetAxis("Vertical", 1);
		Input.SetButton("Aim", true);
		Engine.Run(2);
		Report("move", $"player at {player.transform.position}, speed {player.rigidbody.velocity.magnitude:F2}");
		Report("walk animation", $"Speed {player.GetComponent<Animator>().GetInteger("Speed")}, Direction {player.GetComponent<Animator>().GetInteger("Direction")}");
		Report("point of interest", $"inner radius {poi.GetInnerRadius():F2}, outer radius {poi.GetOuterRadius():F2}");
		Report("camera follow", $"camera at {cam.transform.position}, size {cam.orthographicSize:F2} while aiming");

		// Every held value is reset by hand, since nothing clears Input between runs. Run(3) then
		// plays 150 frames with no input.
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("LookHorizontal", 0);
		Input.SetAxis("RightTrigger", 0);
		Input.SetButton("Aim", false);
		Engine.Run(3);
		var bits = UnityEngine.Object.FindObjectsOfType<ExplosionBitFade>();
		// Min throws on an empty sequence, so the length check reports 0 when no bits are left.
		Report("explosion bits", $"{bits.Length} left, lowest alpha {(bits.Length > 0 ? bits.Min(b => b.renderer.material.color.a) : 0):F2}");
		var enemies = UnityEngine.Object.FindObjectsOfType<BasicAI>();
		Report("enemy spawner", $"{enemies.Length} enemies in the arena");
		Report("enemy AI", string.Join("; ", enemies.Select(e => $"at {e.transform.position} health {e.health}")));
		Report("player health", $"{controller.health} of 200, colour {controller.rootMaterialObj.renderer.material.color}");
		Report("health overlay", $"alpha {GameObject.Find("Health Overlay").renderer.material.color.a:F3}");
		var sun = GameObject.Find("Sun");
		Report("dimming light", $"intensity {sun.GetComponent<Light>().intensity:F3}, root turned to {sun.transform.parent.eulerAngles}");
		Report("camera at rest", $"camera at {cam.transform.position}, size {cam.orthographicSize:F2}");
	}

	static void PlayMap()
	{
		var camera = GameObject.Find("Main Camera");
		// One second, or 50 frames, lets every Start run before any chunk or tile is read.
		Engine.Run(1);
		var chunked = GameObject.Find("Map").GetComponent<BetterRandom>();
		var containers = chunked.mapChunks.Cast<Chunk>().Select(c => c.container).ToList();
		Report("chunked map", $"{containers.Count} chunks, {containers.Count(c => !c.activeSelf)} hidden beyond 40 units, camera centred at {camera.transform.position}, loading shown {chunked.loadingObject.activeSelf}");
		Report("chunked map tiles", $"{containers.Sum(c => c.transform.childCount)} tiles, {Count("Ground(Clone)")} ground and {Count("Road(Clone)")} road shown");
		// First throws if no active Tile exists. Prefabs are inactive, so the tile found is a
		// clone.
		var tile = UnityEngine.Object.FindObjectsOfType<Tile>().First();
		var sprite = tile.GetComponent<SpriteRenderer>();
		Report("tile look", $"{tile.gameObject.name} shows {sprite.sprite.name} at grey {sprite.color.r:F3}");
		Report("noise tile map", $"{Count("Sand(Clone)")} sand, {Count("Grass(Clone)")} grass, {Count("Water(Clone)")} water");
		Report("height map", $"{Count("Block(Clone)")} blocks");
		Report("level grid", $"{Count("Floor(Clone)")} floor tiles");
		Report("room from file", $"{Count("RoomTile(Clone)")} tiles, {Count("RoomEdge(Clone)")} edges, {Count("RoomWall(Clone)")} walls");

		Input.SetAxis("Horizontal", 1);
		// Horizontal stays at 1 through these 50 frames and after, since nothing sets it back.
		Engine.Run(1);
		Report("pan camera", $"main camera panned to {camera.transform.position}");
		var matrix = camera.GetComponent<Camera>().projectionMatrix;
		// A camera whose projection was never set gives its orthographic matrix, where all four of
		// these cells are 0. Non-zero values show a projection set from code.
		Report("oblique camera", $"[0,1] {matrix[0, 1]} [0,2] {matrix[0, 2]} [1,0] {matrix[1, 0]} [1,2] {matrix[1, 2]}");
		Report("follow camera", $"player at {GameObject.Find("Player").transform.position}, camera at {GameObject.Find("Follow Camera").transform.position}");
	}
}
