using System.Linq;
using UnityEngine;

// The engine's scene is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene.</summary>
public abstract class SceneTest
{
	protected SceneTest() => Engine.Reset();

	protected static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

	protected static GameObject Prefab(string name)
	{
		var prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	protected static GameObject Shoot(GameObject bullet, float x, float z, float yaw = 0) =>
		(GameObject)Object.Instantiate(bullet, new Vector3(x, 0, z), Quaternion.Euler(new Vector3(0, yaw, 0)));
}
