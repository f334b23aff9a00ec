/*
 * Keeps an explosion bit for a random 2, 3 or 4 whole seconds. It then lowers its material alpha
 * each frame and destroys the bit once alpha falls to 0.1 or below.
 */
using System;
using UnityEngine;

[Serializable]
public class ExplosionBitFade : MonoBehaviour
{
	public System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));
		StartCoroutine(fadeOut());
	}
	
	public System.Collections.IEnumerator fadeOut()
	{
		while (renderer.material.color.a > 0.1f)
		{
			Color tempColor = renderer.material.color;
			tempColor.a = Mathf.Lerp(tempColor.a, 0, Time.deltaTime);
			renderer.material.color = tempColor;
			yield return null;
		}
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public void Update()
	{
	}
}
