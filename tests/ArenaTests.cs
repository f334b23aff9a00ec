/*
 * Drives the arena scene through the engine's frame loop and checks the player, camera, enemies,
 * spawner, bullets, effects and lights by their visible results. Each test builds the scene
 * through Arena, sets input axes or buttons, runs the engine for some seconds and then reads
 * velocities, positions, health, colours or object counts. Shoot places a copy of a bullet prefab,
 * and All finds every live object of a type. A test that needs a second start calls Engine.Reset
 * and then Arena again, because the scene is shared and static.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the arena's scripts do, on the example's arena scene.</summary>
public class ArenaTests : SceneTest
{
	/// <summary>
	/// Filled by Arena from the spawner, so tests can place enemies themselves even when the
	/// spawner object is inactive.
	/// </summary>
	GameObject enemyPrefab;

	/// <summary>The arena, with its spawner switched off unless asked for.</summary>
	New_Controller Arena(bool spawner = false)
	{
		Scenes.Arena();
		var spawnerObject = GameObject.Find("Spawner");
		// The prefab is read before SetActive, so it is available whether or not the spawner runs.
		enemyPrefab = spawnerObject.GetComponent<SpawnEnemies>().enemyPrefab;
		// Inactive by default, so spawned enemies do not change the health, counts and explosion
		// bits that other tests check.
		spawnerObject.SetActive(spawner);
		return GameObject.Find("Player").GetComponent<New_Controller>();
	}

	/// <summary>
	/// Number of Bullet components in the scene; the tests read it as the number of shots fired so
	/// far.
	/// </summary>
	static int Shots() => All<Bullet>().Length;

	[Fact]
	public void PlayerIsPushedByTheAxesUpToTheSpeedCapAndHalfAsHardWhileAiming()
	{
		var player = Arena().rigidbody;
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -1);
		Engine.Run(0.02f);
		// One 0.02 s frame with both axes at full already gives 1 on x and -1 on z.
		Assert.Equal(1, player.velocity.x, 3);
		Assert.Equal(-1, player.velocity.z, 3);
		Engine.Run(1);
		// After a further second the push has stopped adding speed, and the magnitude sits at the
		// cap of 3.5.
		Assert.Equal(3.5f, player.velocity.magnitude, 3);
		Assert.True(player.transform.position.x > 1 && player.transform.position.z < -1);

		// A fresh scene, so the aiming run starts from rest.
		Engine.Reset();
		player = Arena().rigidbody;
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("LookHorizontal", 1);
		Input.SetButton("Aim", true);
		Engine.Run(0.02f);
		// The same horizontal push with Aim held gives 0.5 after one frame, half of the 1 seen
		// without aiming.
		Assert.Equal(0.5f, player.velocity.x, 3);
	}

	[Fact]
	public void LookingShowsTheReticleAndTheTriggerFiresFromTheMuzzleOncePerFireRate()
	{
		var controller = Arena();
		Engine.Run(0.02f);
		// With no look input, the reticle stays hidden.
		Assert.False(controller.reticle.gameObject.activeSelf);

		Input.SetAxis("LookHorizontal", -1);
		Input.SetAxis("RightTrigger", 1);
		Engine.Run(0.5f);
		Assert.True(controller.reticle.gameObject.activeSelf);
		// Without Aim, the dot sits 4.5 to 5 units out along its parent's x.
		Assert.InRange(controller.retDot.localPosition.x, 4.5f, 5);
		Assert.True(controller.GetComponent<AudioSource>().isPlaying);
		// A shot every 0.09 s, each waiting out the frame that ends its wait: 25 frames give 5.
		Assert.Equal(5, Shots());
		// With a look of -1 on x, every bullet sits left of x -0.79 and within 0.05 of z 0.
		Assert.All(All<Bullet>(), b => Assert.True(b.transform.position.x < -0.79f && Mathf.Abs(b.transform.position.z) < 0.05f));

		Input.SetButton("Aim", true);
		Engine.Run(0.5f);
		// Holding Aim pushes the dot out to between 8 and 9.
		Assert.InRange(controller.retDot.localPosition.x, 8, 9);
		// Only two more shots land in the aiming half-second, against five in the first.
		Assert.Equal(7, Shots());
	}

	[Fact]
	public void CameraFollowsThePlayerAndZoomsToTheMeanOfTheLastHundredRequests()
	{
		var controller = Arena();
		Input.SetAxis("Horizontal", 1);
		Engine.Run(1);
		// At rest with no look, every request in the window is 4.
		Assert.Equal(4, controller.cam.orthographicSize, 3);
		// The camera's x stays between 0.5 and just past the player's x, so it follows the player
		// as the player moves right.
		Assert.InRange(controller.cam.transform.position.x, 0.5f, controller.transform.position.x + 0.6f);

		// 110 requests: the last 100 are 40 at rest (4) and 60 looking (6).
		Input.SetAxis("LookHorizontal", 1);
		Engine.Run(1.2f);
		// A second (50 frames) then 1.2 s (60 frames) make 110 requests, and the mean of the last
		// 100 is (40 × 4 + 60 × 6) / 100 = 5.2.
		Assert.Equal(5.2f, controller.cam.orthographicSize, 3);
		Input.SetButton("Aim", true);
		Engine.Run(2);
		// Two seconds of aiming (100 frames) fill the whole window with requests of 10.
		Assert.Equal(10, controller.cam.orthographicSize, 3);
		// The camera leads the reticle by half the dot's distance, along z as along x.
		Engine.Reset();
		controller = Arena();
		Input.SetAxis("LookVertical", 1);
		Engine.Run(2);
		// Checked to one decimal place, because the camera's x holds a value only near the dot's
		// position.
		Assert.Equal(-0.5f * controller.retDot.localPosition.x, controller.cam.transform.position.z, 1);
	}

	[Fact]
	public void PointsOfInterestAndNearbyEnemiesWidenTheCameraUntilTheyAreGone()
	{
		var controller = Arena();
		var poi = GameObject.Find("POI");
		// Two units ahead on z, close enough to draw the camera forward and widen it.
		poi.transform.position = new Vector3(0, 0, 2);
		Engine.Run(2);
		Assert.True(controller.cam.orthographicSize > 4.5f);
		Assert.True(controller.cam.transform.position.z > 0.2f);

		Object.Destroy(poi);
		// A run of 2.1 s (105 frames) pushes every widened request out of the 100-entry window.
		Engine.Run(2.1f);
		Assert.Equal(4, controller.cam.orthographicSize, 3);

		// Each frame asks for 4 and for the enemy's distance plus 2; one 12 units off is ignored.
		var near = new GameObject { layer = 10 };
		// A sphere collider on layer 10 lets Physics.OverlapSphere find the object, since it tests
		// the mask's bit for the object's layer.
		near.AddComponent<SphereCollider>();
		near.transform.position = new Vector3(7, 0, 0);
		// The copy keeps its layer and collider but stands 12 units off, so it adds no request.
		Object.Instantiate(near, new Vector3(0, 0, -12), Quaternion.identity);
		Engine.Run(1);
		// Each frame asks for 4 and for 7 + 2 = 9, so the mean is 6.5.
		Assert.Equal(6.5f, controller.cam.orthographicSize, 3);
	}

	[Fact]
	public void BulletHitsCostHealthAndFlashRedHealingComesBackAndAtZeroThePlayerBursts()
	{
		var controller = Arena();
		var material = controller.rootMaterialObj.renderer.material;
		// Placed at x -3 with no yaw, so it flies along +x into the player at the origin.
		Shoot(controller.bullet, -3, 0);
		Engine.Run(0.3f);
		// One hit costs one point of 200.
		Assert.Equal(199, controller.health);
		Assert.True(material.color.g < 0.5f);
		Engine.Run(1);
		Assert.Equal(200, controller.health);
		// Within a second the lost point is healed and the green channel is back.
		Assert.True(material.color.g > 0.8f);

		controller.health = 1;
		Shoot(controller.bullet, -3, 0);
		Engine.Run(0.3f);
		// Unity's bool conversion of an object is false once it has been destroyed.
		Assert.False(controller);
		Assert.Null(GameObject.Find("Player"));
		// The burst leaves 90 fading bits.
		Assert.Equal(90, All<ExplosionBitFade>().Length);
	}

	[Fact]
	public void LetterboxEasesTheCameraRectInAndOut()
	{
		var controller = Arena();
		Engine.Run(0.02f);
		// The easing advances with each call here, with no frame between calls; 300 calls bring it
		// close to its end.
		for (int i = 0; i < 300; i++)
			controller.ShowLetterbox();
		// A height near 0.9 with y near 0.05 leaves bars of (1 - 0.9) / 2 = 0.05 above and below.
		Assert.InRange(controller.cam.rect.height, 0.9f, 0.91f);
		Assert.InRange(controller.cam.rect.y, 0.045f, 0.05f);
		for (int i = 0; i < 300; i++)
			controller.HideLetterbox();
		// Hiding eases back to the full rect.
		Assert.InRange(controller.cam.rect.height, 0.99f, 1);
		Assert.InRange(controller.cam.rect.y, 0, 0.005f);
	}

	[Fact]
	public void EnemiesChaseFromAfarFireFromNearAndBurstWhenShotDown()
	{
		var player = Arena();
		var far = (GameObject)Object.Instantiate(enemyPrefab, new Vector3(0, 0, -15), Quaternion.identity);
		var near = ((GameObject)Object.Instantiate(enemyPrefab, new Vector3(-6, 0, 0), Quaternion.identity)).GetComponent<BasicAI>();
		Engine.Run(1);
		// The far enemy, 15 units off along -z, is chasing the player with a z speed over 3.
		Assert.True(far.rigidbody.velocity.z > 3);
		// The near enemy, 6 units off along -x, has turned its reticle to face +x, toward the
		// player.
		Assert.Equal(1, near.reticle.right.x, 3);
		// Within that second, the near enemy's fire has already hurt the player.
		Assert.True(player.health < 200);

		var material = near.rootMaterialObj.renderer.material;
		// Fired from x -9 along +x, the bullet reaches the enemy at -6 first.
		Shoot(player.bullet, -9, 0);
		Engine.Run(0.3f);
		Assert.Equal(4, near.health);
		// A hit lowers the enemy's red channel, while the player's hit lowered green.
		Assert.True(material.color.r < 0.5f);

		near.health = 1;
		Shoot(player.bullet, -9, 0);
		Engine.Run(0.3f);
		Assert.False(near);
		Assert.Equal(90, All<ExplosionBitFade>().Length);
	}

	[Fact]
	public void EvilBoxSoundsAndFlashesOnEachHitAndBurstsAfterTen()
	{
		Arena();
		var box = GameObject.Find("EvilBox");
		var evil = box.GetComponent<EvilBox>();
		Input.SetAxis("LookHorizontal", 1);
		Input.SetAxis("RightTrigger", 1);
		Engine.Run(0.6f);
		// Firing right for 0.6 s lands between one and five hits, from a health of 10.
		Assert.InRange(evil.health, 5, 9);
		Assert.True(box.GetComponent<AudioSource>().isPlaying);
		Assert.True(box.renderer.material.color.g < 0.5f);
		// Another second of fire brings it to zero.
		Engine.Run(1);
		Assert.False(box);
		Assert.Equal(90, All<ExplosionBitFade>().Length);
	}

	[Fact]
	public void BulletsFlyAlongTheirXAxisLeaveAHitEffectAndExpireAfterThreeSeconds()
	{
		var bullet = Arena().bullet;
		var box = GameObject.Find("EvilBox").GetComponent<EvilBox>();
		var ignored = new GameObject { tag = "Ignore" };
		ignored.AddComponent<SphereCollider>();
		ignored.transform.position = new Vector3(0, 0, -3);
		// Flies along +x into the EvilBox.
		var hitting = Shoot(bullet, 2, 0);
		// A yaw of 90 turns the bullet's x axis to -z, so it flies through the object tagged
		// Ignore at z -3.
		var passing = Shoot(bullet, 0, -1.2f, 90);
		Engine.Run(0.3f);
		Assert.False(hitting);
		Assert.Equal(9, box.health);
		// The hit leaves a single effect with a KillOff.
		Assert.Single(All<KillOff>());
		// The Ignore tag lets the bullet pass on beyond that object.
		Assert.True(passing.transform.position.z < -3);

		Engine.Run(2.6f);
		// It is still alive at 2.9 s and gone by 3.1 s.
		Assert.True(passing);
		Engine.Run(0.2f);
		Assert.False(passing);
	}

	[Fact]
	public void ExplosionBitsFadeAfterTwoToFourSecondsAndAreRemoved()
	{
		var bit = (GameObject)Object.Instantiate(Arena().explosionBit, new Vector3(), Quaternion.identity);
		Engine.Run(1.9f);
		// At 1.9 s its alpha is still 1, so no fading has begun.
		Assert.Equal(1, bit.renderer.material.color.a);
		Engine.Run(4.6f);
		// By 6.5 s in all, it has been removed.
		Assert.False(bit);
	}

	[Fact]
	public void HitEffectIsRemovedWhenItsAnimationEnds()
	{
		var hit = (GameObject)Object.Instantiate(Arena().bullet.GetComponent<Bullet>().lazerHitObject, new Vector3(), Quaternion.identity);
		Engine.Run(0.02f);
		hit.GetComponent<KillOff>().TriggerEnd();
		// Removal only happens during the next frame.
		Assert.True(hit);
		Engine.Run(0.02f);
		Assert.False(hit);
	}

	[Fact]
	public void SpawnerPlacesEnemiesAtSpawnPointsEveryHalfToTwoSeconds()
	{
		Arena(spawner: true);
		// Positions are compared as text, with Unity's two-decimal Vector3 format.
		var points = GameObject.FindGameObjectsWithTag("Spawn").Select(p => p.transform.position.ToString());
		Engine.Run(0.02f);
		// Exactly one enemy is present after the first frame, standing on a spawn point.
		Assert.Contains(Assert.Single(All<BasicAI>()).transform.position.ToString(), points);
		Engine.Run(2);
		// Two seconds at one spawn per 0.5 to 2 s add 1 to 4 enemies, so 2 to 5 in all.
		Assert.InRange(All<BasicAI>().Length, 2, 5);
	}

	[Fact]
	public void HealthOverlayShowsTheShareOfHealthLost()
	{
		var controller = Arena();
		Engine.Run(0.02f);
		controller.health = 150;
		Engine.Run(0.02f);
		// Losing 50 of 200 health gives an alpha of 50 / 200 = 0.25.
		Assert.Equal(0.25f, GameObject.Find("Health Overlay").renderer.material.color.a, 3);
	}

	[Fact]
	public void GlobalLightDimsAndTurnsItsParent()
	{
		Arena();
		var sun = GameObject.Find("Sun");
		// A tilt of 50, so the checks below can show that x is kept while y turns.
		sun.transform.parent.eulerAngles = new Vector3(50, 0, 0);
		Engine.Run(25);
		Assert.Equal(0.368f, sun.GetComponent<Light>().intensity, 2);
		// A degree every 25 s around y, the tilt kept.
		Assert.Equal(50, sun.transform.parent.eulerAngles.x, 1);
		Assert.Equal(1, sun.transform.parent.eulerAngles.y, 1);
	}
}
