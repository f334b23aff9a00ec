/*
 * Samples a 100 by 100 grid of Perlin noise once at start, with coordinates spanning scale units
 * from (xOrg, yOrg). It places a visualObject at each cell whose lookup index is nonzero, at the
 * height that heightLookups gives for that index.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateMap : MonoBehaviour
{
	public GameObject visualObject;
	public float magnitude = 1;
	
	private int mapWidth;
	private int mapHeight;
	
	public float xOrg;
	public float yOrg;
	public float scale = 1;
	
	private float[,] mapHeights;
	
	public float gradientValue;
	
	private int[] heightLookups = new int[]{-1, 1, 1, 1, 2, 2, 3, 3, 4, 10};
	
	public void Start()
	{
		mapHeights = new float[100, 100];
		mapWidth = 100;
		mapHeight = 100;
		gradientValue = 1f / mapHeight;
		CalcNoise();
	}
	
	public void CalcNoise()
	{
		for (float y = 0; y < mapHeight; y += 1)
		{
			for (float x = 0; x < mapWidth; x += 1)
			{
				float noiseX = xOrg + x / mapWidth * scale;
				float noiseY = yOrg + y / mapHeight * scale;
				float noiseValue = Mathf.PerlinNoise(noiseX, noiseY);
				mapHeights[(int)x, (int)y] = noiseValue;
				// The blend weight is x/100, so larger x pulls the index toward 10. For example, x
				// 50 and noise 0.63 give 6*0.5=3, Lerp(3,10,0.5)=6.5, truncated to 6, which yields
				// height 3.
				int gradient = (int)Mathf.Lerp(Mathf.Floor(noiseValue * 10) * (gradientValue * x), 10, gradientValue * x);
				int height = heightLookups[gradient];
				if (gradient != 0)
				{
					UnityEngine.Object.Instantiate(visualObject, new Vector3(x, height, y), Quaternion.identity);
				}
			}
		}
	}
	
	public void Update()
	{
	}
}
