using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class  RandomMap : MonoBehaviour
{ 
    // Width of our map
    public double width;
    // Height of our map
    public double height;
    // Used for PerlinNoise function we want to adjust that for random maps
    public double scale = 5;

    // Keeps track of our map data
    private double[,]  mapData;
    // Holds our tile palette
    private TilePalette tilePalette;

    // The width of each tile, set to a default of 64px
    private double tileWidth = 64;
    // The height of each tile, set to a default of 64px
    private double tileHeight = 64;

    private int chunkSize = 100;

    /// <summary>
    /// Places one prefab per grid cell, picked from Perlin noise. tilePalette must already be
    /// loaded.
    /// </summary>
    public virtual IEnumerator Init()
    {
        int alength = tilePalette.exteriorTiles.Length;

        int count = 0;
        for (float i = 0; i < width; i++)
        {
            for (float j = 0; j < height; j++)
            {
                count++;
                double x = i / scale;
                // Dividing by scale keeps samples off whole-number points, where Perlin noise
                // returns the same value every time.
                double y = j / scale;
                
                // Noise scaled by the palette length and floored gives an index. With 4 tiles, 0.6
                // becomes 2.4 and picks index 2. Noise can stray just below 0 or above 1, so the
                // index is kept inside the palette.
                float noise = Mathf.PerlinNoise((float)x, (float)y) * alength;
                noise = Mathf.Clamp(Mathf.Floor(noise), 0, alength - 1);
                
                Debug.Log(noise);
                
                GameObject tile = tilePalette.exteriorTiles[(int)noise];
                
                Instantiate(tile, new Vector3((float)(i + tileWidth), (float)(j + tileHeight), 0), Quaternion.identity);
                
                // Yields after every 100 tiles so placement spreads over frames; a 200 by 200 map
                // takes 400 frames.
                if (count == chunkSize) {
                    count = 0;
                    yield return null;
                }
            }
        }
    }

    public RandomMap()
    {
        scale = 5;
        tileWidth = 64;
        tileHeight = 64;
        chunkSize = 100;
    }

    public virtual void  LoadPalette()
    {
        tilePalette = (TilePalette)this.gameObject.GetComponent(typeof(TilePalette));
    }

    public virtual void  Start()
    {
        // The palette is loaded first because Init reads it on its first step.
        LoadPalette();
        StartCoroutine(Init());
    }

    public virtual void  Update()
    {
    }

    public virtual void  Main()
    {
    }

}
