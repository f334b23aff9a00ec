/*
 * Gives each tile, on start, a weighted random base sprite and a random light-grey tint. Start
 * expands each base entry's bias into repeated indexes in biasedBaseTiles. A uniform pick among
 * totalBias slots therefore favours the entries with higher bias.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class tileStruct
{
    public GameObject tile;

    public double bias;

    public tileStruct()
    {
        bias = 1;
    }
}

[Serializable]
public class Tile : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private UnityScript.Lang.Array biasedBaseTiles = new UnityScript.Lang.Array();
    
    public int totalBias;


    public Vector2 position;
    
    // Possible base tiles, with bias values
    public tileStruct[] @base;
    public GameObject topEdge;
    public GameObject rightEdge;
    public GameObject bottomEdge;
    public GameObject leftEdge;
    
    public AudioClip walkSound;
    
    public int brightness = 1;
    public float colorVariance = 0.05f;
    
    /// <summary>
    /// Maps a slot in [0, totalBias) to a base tile. With biases {3, 1} the slots are [0, 0, 0, 1],
    /// so slot 2 gives base[0]. Slots outside the list fall back to base[0].
    /// </summary>
    public virtual GameObject GetBaseTile(int bias)
    {
        
        GameObject tile;
        // hax... throws error if we don't check this
        if(bias >= biasedBaseTiles.length || bias < 0) 
            tile = @base[0].tile;
        else {
            tile = @base[RuntimeServices.UnboxInt32(biasedBaseTiles[bias])].tile;
        }
        
        return tile;
    }

    public virtual GameObject GetRandomBaseTile()
    {
        var bias = UnityEngine.Random.Range(0, totalBias);
        
        return GetBaseTile(bias);
    }

    public virtual void  Brightness(float newBrightness)
    {
        // The int field keeps only the integer part of the value, while the renderer gets the full
        // grey value.
        brightness = (int)newBrightness;
        spriteRenderer.color = new Color(newBrightness, newBrightness, newBrightness);
    }

    public virtual void  Start()
    {
        spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent(typeof(SpriteRenderer));
        totalBias = 0;
        
        int i, j;
        // A fractional bias counts as its ceiling both here and in the push loop, so 2.5 gives 3
        // slots and totalBias matches the list length.
        for (i = 0; i < @base.Length; i++)
            totalBias = totalBias + (int)Math.Ceiling(@base[i].bias);
        
        for (i = 0; i < @base.Length; i++)
        {
            for (j = 0; j < @base[i].bias; j++)
            {
                biasedBaseTiles.push(i);
            }
        }
        
        
        
        GameObject baseTile = GetRandomBaseTile();
        
        spriteRenderer.sprite = ((SpriteRenderer)baseTile.GetComponent(typeof(SpriteRenderer))).sprite;
        Brightness(UnityEngine.Random.Range(1 - colorVariance, 1));
    }

    public virtual void  Update()
    {
    }

    public virtual void  Main()
    {
    }

}
