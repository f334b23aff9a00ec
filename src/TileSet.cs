/*
 * Holds tile prefab arrays grouped by terrain kind. The map builder reads the first dry-ground and
 * road entries.
 */
using System;
using UnityEngine;

[Serializable]
public class  TileSet : MonoBehaviour
{
    public Tile[] dryGround;
    public Tile[] wetGround;
    public Tile[] roads;
    public Tile[] interior;
    public Tile[] water;
    public Tile[] deepWater;

    public virtual void  Start()
    {
    }

    public virtual void  Update()
    {
    }

    public virtual void  Main()
    {
    }

}
