/*
 * An empty MonoBehaviour whose only method, Main, does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class  NewChunking : MonoBehaviour
{
    public virtual void  Main()
    {
    }

}
