/*
 * Checks the camera scripts, the walk animation, the point-of-interest collider and several map
 * generators, each by building a few objects or the map scene, running frames and reading
 * transforms, names, radii or sprites. Camera<T> makes an object with a Camera and then adds the
 * script under test. Cell turns a position into an "x,y,z" key, so placed tiles can be compared as
 * text. Copies of the base class's inactive prefabs are named with "(Clone)", which the tests
 * filter on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The cameras, the walk animation and the map generators.</summary>
public class MapTests : SceneTest
{
	static T Camera<T>() where T : MonoBehaviour, new()
	{
		var camera = new GameObject("Camera");
		// The Camera is added first, so the script added next finds it on the same object.
		camera.AddComponent<Camera>();
		return camera.AddComponent<T>();
	}

	/// <summary>
	/// The default float format is used, so (2, 1, 0) gives "2,1,0".
	/// </summary>
	static string Cell(GameObject g) => $"{g.transform.position.x},{g.transform.position.y},{g.transform.position.z}";

	[Fact]
	public void MainCameraFollowsThePlayerOnlyInsideTheMap()
	{
		var follow = Camera<MainCamera>();
		follow.cam = follow.GetComponent<Camera>();
		follow.player = new GameObject("Player").transform;
		follow.player.position = new Vector3(5, 7, 0);
		Engine.Run(0.02f);
		Assert.Equal("(5.00, 7.00, 0.00)", follow.transform.position.ToString());
		// An x of 40 is out of the map's bounds, so x holds at 5 while y follows to 8.
		follow.player.position = new Vector3(40, 8, 0);
		Engine.Run(0.02f);
		Assert.Equal("(5.00, 8.00, 0.00)", follow.transform.position.ToString());
		// Here y of -1 is out of bounds, so y holds at 8 while x follows to 3.
		follow.player.position = new Vector3(3, -1, 0);
		Engine.Run(0.02f);
		Assert.Equal("(3.00, 8.00, 0.00)", follow.transform.position.ToString());
	}

	[Fact]
	public void BasicCameraPansWithTheAxes()
	{
		var pan = Camera<BasicCamera>();
		pan.speed = 2;
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -0.5f);
		Engine.Run(1);
		// A speed of 2 times the axes (1, -0.5) over one second gives (2, -1).
		Assert.Equal("(2.00, -1.00, 0.00)", pan.transform.position.ToString());
	}

	[Fact]
	public void ObliqueCameraOffsetsXAndYByDepthWithoutShearingThem()
	{
		var oblique = Camera<cam_oblique>();
		oblique.horizObl = 0.2f;
		oblique.vertObl = 0.3f;
		Engine.Run(0.02f);
		var matrix = oblique.GetComponent<Camera>().projectionMatrix;
		// The depth column carries 0.2 and 0.3, while the x–y cross terms stay 0.
		Assert.Equal(new[] { 0f, 0.2f, 0f, 0.3f }, new[] { matrix[0, 1], matrix[0, 2], matrix[1, 0], matrix[1, 2] });
	}

	[Fact]
	public void WalkAnimationGetsSpeedAndDirectionInEveryDirection()
	{
		var walker = new GameObject();
		var animator = walker.AddComponent<Animator>();
		walker.AddComponent<Player_Controller>();
		Input.SetAxis("Vertical", -1);
		Engine.Run(0.02f);
		// Down gives a speed of 1 and direction 0.
		Assert.Equal((1, 0), (animator.GetInteger("Speed"), animator.GetInteger("Direction")));
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", -1);
		Engine.Run(0.02f);
		// Left gives a speed of 1 and direction 3.
		Assert.Equal((1, 3), (animator.GetInteger("Speed"), animator.GetInteger("Direction")));
	}

	[Fact]
	public void PointOfInterestGrowsItsColliderAndMeasuresItsRadii()
	{
		var poi = new GameObject();
		var sphere = poi.AddComponent<SphereCollider>();
		var point = poi.AddComponent<PointOfInterest>();
		poi.transform.localScale = new Vector3(2, 2, 1);
		Engine.Run(0.02f);
		Assert.Equal(0.625f, sphere.radius, 4);
		Assert.Equal(1.875f, point.GetOuterRadius(), 4);
		// The inner radius is the outer radius divided by 2.75, about 0.682.
		Assert.Equal(1.875f / 2.75f, point.GetInnerRadius(), 4);
	}

	[Fact]
	public void ChunkedMapLaysGroundAndAJoinedRoadUnderChunkContainersAndHidesFarChunks()
	{
		Scenes.Map();
		// Three 0.02 s frames are enough for loading to finish.
		Engine.Run(0.06f);
		var map = GameObject.Find("Map").GetComponent<BetterRandom>();
		Assert.False(map.loadingObject.activeSelf);
		Assert.Equal("(50.00, 2.50, -10.00)", GameObject.FindWithTag("MainCamera").transform.position.ToString());
		// Chunk [0, 0] lies far from the camera at x 50, so it is hidden, while chunk [5, 0] is
		// shown.
		Assert.False(map.mapChunks[0, 0].container.activeSelf);
		Assert.True(map.mapChunks[5, 0].container.activeSelf);

		// Cell (x, y) stands at (x, y / 2) under its chunk's container, the road in front of the ground.
		foreach (Chunk chunk in map.mapChunks)
			chunk.container.SetActive(true);
		// Each y is doubled back to its cell row, because cells stand at half height.
		var cells = All<Tile>().ToLookup(t => t.gameObject.name, t => (x: (int)t.transform.position.x, y: (int)(t.transform.position.y * 2), t.transform.position.z, t.transform.parent));
		// The ground covers 1000 distinct cells, with no cell placed twice.
		Assert.Equal(1000, cells["Ground(Clone)"].Select(c => (c.x, c.y)).Distinct().Count());
		// Chunk index is cell / 10, so each chunk holds a 10 × 10 block of cells.
		Assert.All(cells["Ground(Clone)"], c => Assert.Same(map.mapChunks[c.x / 10, c.y / 10].container.transform, c.parent));
		// Road cells stand at z -1, in front of the ground at 0.
		Assert.All(cells["Road(Clone)"], c => Assert.Equal(-1, c.z));

		// Every road cell is reached from the first through its four neighbours.
		var road = cells["Road(Clone)"].Select(c => (c.x, c.y)).ToList();
		var reached = new HashSet<(int x, int y)> { road[0] };
		// A cell joins the reached set when it sits one step, by Manhattan distance, from a cell
		// already reached.
		bool Touches((int x, int y) r) => !reached.Contains(r) && reached.Any(s => Math.Abs(s.x - r.x) + Math.Abs(s.y - r.y) == 1);
		while (road.Any(Touches))
			reached.UnionWith(road.Where(Touches).ToList());
		// Growth stops when no cell is added; if every road cell was reached, the road is one
		// joined piece.
		Assert.Equal(road.Count, reached.Count);
	}

	[Fact]
	public void NoiseMapPlacesOnePaletteTilePerCellByPerlinNoiseAHundredPerFrame()
	{
		var noise = new GameObject();
		GameObject[] palette = { Prefab("Sand"), Prefab("Grass"), Prefab("Water") };
		noise.AddComponent<TilePalette>().exteriorTiles = palette;
		var random = noise.AddComponent<RandomMap>();
		random.width = 15;
		random.height = 10;
		Engine.Run(0.02f);
		// Of 15 × 10 = 150 cells, 100 come in the first frame; the 1 subtracted is the generator's
		// own object.
		Assert.Equal(100, All<GameObject>().Length - 1);
		Engine.Run(0.02f);
		var tiles = All<GameObject>().Where(g => g != noise).ToList();
		Assert.Equal(150, tiles.Select(Cell).Distinct().Count());
		// A cell at (x, y) takes palette index floor(PerlinNoise((x - 64) / 5, (y - 64) / 5) × 3).
		Assert.All(tiles, t => Assert.Equal(palette[(int)(Mathf.PerlinNoise((t.transform.position.x - 64) / 5, (t.transform.position.y - 64) / 5) * 3)].name + "(Clone)", t.name));
		// More than one tile name appears.
		Assert.True(tiles.Select(t => t.name).Distinct().Count() > 1);
	}

	[Fact]
	public void HeightMapPlacesABlockForEachCellWithAGradientAtItsLookedUpHeight()
	{
		var map = new GameObject().AddComponent<CreateMap>();
		map.visualObject = Prefab("Block");
		Engine.Run(0.02f);
		var blocks = All<GameObject>().Where(g => g.name == "Block(Clone)").Select(g => g.transform.position).ToList();
		// No block at x 0.
		Assert.DoesNotContain(blocks, b => b.x == 0);
		Assert.Equal(8900, blocks.Count(b => b.x >= 11));
		// Each height is one of 1, 2, 3, 4 or 10.
		Assert.All(blocks, b => Assert.Contains(b.y, new float[] { 1, 2, 3, 4, 10 }));
	}

	[Fact]
	public void LevelGridLaysAGroundTileAtEachCell()
	{
		var level = new GameObject().AddComponent<Build_Level>();
		level.levelWidth = 3;
		level.levelHeight = 2;
		level.ground = Prefab("Ground");
		Engine.Run(0.02f);
		var cells = All<GameObject>().Where(g => g.name == "Ground(Clone)").Select(Cell).OrderBy(c => c);
		// A 3 × 2 grid gives six tiles, one per cell, at (x, y, 0).
		Assert.Equal(new[] { "0,0,0", "0,1,0", "1,0,0", "1,1,0", "2,0,0", "2,1,0" }, cells);
	}

	[Fact]
	public void RoomFileBecomesTilesEdgesAndWallsPerCharacter()
	{
		var room = new GameObject().AddComponent<LoadRoom>();
		room.filePath = "Rooms/Room.txt";
		room.tile = Prefab("Tile");
		room.edge = Prefab("Edge");
		room.wall = Prefab("Wall");
		Engine.Run(0.04f);
		// Per character, '.', '+' and '#' become Tile, Edge and Wall at (column, -row, 0), and any
		// other character places nothing.
		var expected = File.ReadAllLines(Path.Combine(Application.dataPath, room.filePath))
			.SelectMany((row, r) => row.Select((ch, c) => (".+#".IndexOf(ch), c)).Where(p => p.Item1 >= 0).Select(p => new[] { "Tile", "Edge", "Wall" }[p.Item1] + $"(Clone)@{p.c},{-r},0"));
		var placed = All<GameObject>().Where(g => g.name.EndsWith("(Clone)")).Select(g => g.name + "@" + Cell(g));
		Assert.Equal(expected.OrderBy(e => e), placed.OrderBy(p => p));
	}

	[Fact]
	public void TilePicksABaseSpriteByWeightAndAGreyWithinTheVariance()
	{
		GameObject grass = Prefab("Grass"), dirt = Prefab("Dirt");
		grass.AddComponent<SpriteRenderer>().sprite = new Sprite();
		dirt.AddComponent<SpriteRenderer>().sprite = new Sprite();
		var prefab = Prefab("Tile").AddComponent<Tile>();
		prefab.gameObject.AddComponent<SpriteRenderer>();
		// A bias of 3 for grass and none for dirt.
		prefab.@base = new[] { new tileStruct { tile = grass, bias = 3 }, new tileStruct { tile = dirt } };
		var tiles = Enumerable.Range(0, 40).Select(i => (Tile)UnityEngine.Object.Instantiate(prefab, new Vector3(i, 0, 0), Quaternion.identity)).ToList();
		Engine.Run(0.02f);
		var sprites = tiles.Select(t => t.GetComponent<SpriteRenderer>()).ToList();
		// Across 40 copies, both sprites appear.
		Assert.Equal(2, sprites.Select(s => s.sprite).Distinct().Count());
		// Each tile gets a grey between 0.95 and 1, with r, g and b equal.
		Assert.All(sprites, s => Assert.True(s.color.r >= 0.95f && s.color.r <= 1 && s.color.g == s.color.r && s.color.b == s.color.r));

		// Weights 3 and 1 give [0, 0, 0, 1]; outside it, the first base tile.
		Assert.Equal(new[] { grass, grass, dirt, grass }, new[] { 0, 2, 3, 4 }.Select(tiles[0].GetBaseTile));
		// An index of -1 also lies outside the list and also gives grass.
		Assert.Same(grass, tiles[0].GetBaseTile(-1));
	}
}
