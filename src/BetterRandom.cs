/*
 * Builds a tile map in memory, lays one random road across it, spawns the tiles under per-chunk
 * containers, and then keeps only the chunks near the camera active. Start sets the order.
 * InitMapData fills mapData and the chunk grid, CalculatePointsOfInterest writes road tiles
 * through the chunk grid, RenderInChunks instantiates every layer that is not empty, and
 * ShowChunks then loops forever. Rows are drawn at half height, so chunk positions, tile offsets
 * and the camera's start point all halve y.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class  BetterRandom : MonoBehaviour
{
    public double mapWidth;

    public double mapHeight;

    public TileSet tileset;

    public TileStack[,]  mapData;

    public Chunk[,]  mapChunks;

    /// <summary>
    /// Tiles per chunk side. mapWidth and mapHeight are divided by it to size the chunk grid, so a
    /// 1000 by 1000 map gives 2 by 2 chunks.
    /// </summary>
    public int chunkSize = 500;

    public GameObject  loadingObject;

    private GameObject cam;

    private double chunkWidth;

    private double chunkHeight;

    public virtual void  InitMapData()
    {
        mapChunks = new Chunk[(int)(mapWidth / chunkSize), (int)(mapHeight / chunkSize)];
        // Chunk counts across and down, kept as doubles and used as loop bounds here, in
        // RenderInChunks and in ShowChunks.
        chunkWidth = mapWidth / chunkSize;
        chunkHeight = mapHeight / chunkSize;
        
        int i = 0;
        int j = 0;
        
        for (i = 0; i < chunkWidth; i++)
        {
            for (j = 0; j < chunkHeight; j++)
            {
                mapChunks[i, j] = new Chunk();
                mapChunks[i, j].name = "Chunk_" + i + "_" + j;
                mapChunks[i, j].container.name = mapChunks[i, j].name;
                mapChunks[i, j].container.isStatic = true;
                mapChunks[i, j].tiles = new TileStack[chunkSize, chunkSize];
                // With size 500, the chunk at (1, 1) sits at (500, 250). Its y is halved to match
                // the half-height rows drawn in RenderInChunks.
                mapChunks[i, j].position = new Vector2(i * chunkSize, j * (chunkSize / 2f));
            }
        }
        
        mapData = new TileStack[(int)mapWidth, (int)mapHeight];
        // x and y give the position inside the current chunk and wrap to 0 at chunkSize. y is not
        // reset between columns, so it equals j % chunkSize when mapHeight is a multiple of
        // chunkSize.
        int x = 0;
        int y = 0;
        //iterate through our total map size
        
        for (i = 0; i < mapWidth; i++)
        {
            for (j = 0; j < mapHeight; j++)
            {
                
                mapData[i, j] = new TileStack();
                // Each tile has five layers. Only layer 0 gets ground here, and layer 1 may get a
                // road later. Null layers are skipped when rendering.
                mapData[i, j].stack = new Tile[5];
                mapData[i, j].stack[0] = tileset.dryGround[0];
                
                int chunkX = i / chunkSize;
                int chunkY = j / chunkSize;
                
                mapChunks[chunkX, chunkY].tiles[x, y] = mapData[i, j];
                
                y = y + 1;
                
                if (y == chunkSize)
                    y = 0;
            }
            
            x = x + 1;
            
            if (x == chunkSize)
                x = 0;
        }
    }

    /// <summary>
    /// Picks two random cells and marks both as road. It then joins them with an L-shaped road: a
    /// horizontal leg on the lower row and a vertical leg on one end's column.
    /// </summary>
    public virtual void  CalculatePointsOfInterest()
    {
        
        Tile road = tileset.roads[0];
        Vector3 a = new Vector3(UnityEngine.Random.Range(0, (int)mapWidth), UnityEngine.Random.Range(0, (int)mapHeight), 0);
        Vector3 b = new Vector3(UnityEngine.Random.Range(0, (int)mapWidth), UnityEngine.Random.Range(0, (int)mapHeight), 0);
        
        mapData[(int)a.x, (int)a.y].stack[1] = road;
        mapData[(int)b.x, (int)b.y].stack[1] = road;
        
        // Halving puts the rows on the half-height scale. The min and max below double them back,
        // so row 9 becomes 4.5 and then 9 again.
        a.y = a.y / 2f; 
        b.y = b.y / 2f;
        
        int mapx = 0;
        int amapx = 0;
        int mapy = 0;
        int amapy = 0;
        int value = 1;
        // Only value survives this branch. It is -1 when the left end's row is lower, which puts
        // the vertical leg on the right column. For example, left (2, 3) and right (10, 9) halve
        // to rows 1.5 and 4.5, so the leg runs along x = 10.
        if (a.x < b.x)
        {
            mapx = (int)a.x;
            amapx = (int)b.x;
            mapy = (int)a.y;
            amapy = (int)b.y;

            if (a.y < b.y)
                value = -1;
        }
        else
        {
            mapx = (int)b.x;
            amapx = (int)a.x;
            mapy = (int)b.y;
            amapy = (int)a.y;

            if (b.y < a.y)
                value = -1;
        }
        
        // Using the smaller and larger x and row lets both loops count upward. They stop before
        // amapx and amapy, and the far ends were already set above.
        mapx = (int)Mathf.Min(a.x, b.x);
        amapx = (int)Mathf.Max(a.x, b.x);
        mapy = (int)(Mathf.Min(a.y, b.y) * 2);
        amapy = (int)(Mathf.Max(a.y, b.y) * 2);
        
        
        for (int i = mapx; i < amapx; i++) 
        {
            // A global coordinate splits into a chunk index and a position inside the chunk. With
            // size 500, x 730 is chunk 1, tile 230.
            int chunkX = i / chunkSize;
            int chunkY = mapy / chunkSize;
            int tileX = i % chunkSize;
            int tileY = mapy % chunkSize;

            mapChunks[chunkX, chunkY].tiles[tileX, tileY].stack[1] = road;
        }
        
        // Left (2, 9) and right (10, 3) keep value 1, so the road runs along row 3 from x 2 to 9,
        // then up x = 2 from row 3 to 8.
        if (value == 1)         
        {
            for (int i = mapy; i < amapy; i++) 
            {
                int chunkX = mapx / chunkSize;
                int chunkY = i / chunkSize;
                int tileX = mapx % chunkSize;
                int tileY = i % chunkSize;
                
                
                mapChunks[chunkX, chunkY].tiles[tileX, tileY].stack[1] = road;
            }
        }
        else {
            for (int i = mapy; i < amapy; i++) 
            {
                int chunkX = amapx / chunkSize;
                int chunkY = i / chunkSize;
                int tileX = amapx % chunkSize;
                int tileY = i % chunkSize;
                
                mapChunks[chunkX, chunkY].tiles[tileX, tileY].stack[1] = road;
            }
        }
    }

    /// <summary>
    /// Moves each chunk's container to the chunk position, then instantiates every non-null layer
    /// of its tiles as children of that container.
    /// </summary>
    public virtual void  RenderInChunks()
    {
        for (int i = 0; i < chunkWidth; i++)
        {
            for (int j = 0; j < chunkHeight; j++)
            {
                Chunk chunk = mapChunks[i, j];
                Transform container = chunk.container.transform;
                container.position = new Vector3(chunk.position.x, chunk.position.y, 0);
                
                for (int x = 0; x < chunkSize; x++)
                {
                    for (int y = 0; y < chunkSize; y++)
                    {
                        Tile[] stack = chunk.tiles[x, y].stack;
                        
                        // Upper layers sit nearer the camera, so roads cover ground. Rows are
                        // halved on y, as the chunks themselves are.
                        for (int layer = 0; layer < stack.Length; layer++)
                        {
                            if (stack[layer] != null)
                            {
                                // In the chunk at (500, 250), tile (4, 6) on layer 1 lands at
                                // (504, 253, -1).
                                Tile tile = (Tile)Instantiate(stack[layer], container.position + new Vector3(x, y / 2f, -layer), Quaternion.identity);
                                tile.transform.parent = container;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every half second, activates chunk containers within 40 units of the camera and deactivates
    /// the rest. Distance is measured to the container's position, which is the chunk's origin
    /// corner.
    /// </summary>
    public virtual IEnumerator ShowChunks()
    {

        while(true) {
            int i, j;
            
            Vector3 camPos = cam.transform.position;
            
            
            for(i = 0; i < chunkWidth; i++) {
                for(j = 0; j < chunkHeight; j++) {
                    
                    GameObject container = mapChunks[i, j].container;
                    
                    float dist = Vector3.Distance(camPos, container.transform.position);
                    
                    if(dist > 40)
                        container.active = false;
                    else
                        container.active = true;
                    
                    
                    
                }
            }
            
            yield return new WaitForSeconds(0.5f);
        }
    }

    public virtual IEnumerator Start()
    {
        // Centres the camera before building the map. x is half the width and y a quarter of the
        // height, because rows are drawn at half height, so a 1000 by 1000 map gives (500, 250).
        cam = GameObject.FindWithTag("MainCamera");

        double middle_x = mapWidth / 2;

        cam.transform.position = new Vector3(
            (float)middle_x,
            cam.transform.position.y,
            cam.transform.position.z
        );
        
        double middle_y = mapHeight / 4;

        cam.transform.position = new Vector3(
            cam.transform.position.x,
            (float)middle_y,
            cam.transform.position.z
        );
        
        // Roads need mapData to exist first. Yielding one frame lets a frame be drawn before the
        // long instantiation pass.
        InitMapData();
        CalculatePointsOfInterest();
        yield return null;
        
        RenderInChunks();
        loadingObject.SetActive(false);
        
        // Culling starts only after every chunk's tiles exist.
        StartCoroutine(ShowChunks());
        
        
    }

    public virtual void  Update()
    {

    }

    public virtual void  Main()
    {

    }

}
