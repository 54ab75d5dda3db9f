/*
 * Serializable pair of a sprite name and an integer rotation, constructible either empty or with
 * both values.
 */
using System;
using UnityEngine;

[Serializable]
public class MapLockAreaInfo
{
    public string spriteName;
    public int rotate;

    public MapLockAreaInfo()
    {
    }

    public MapLockAreaInfo(string spriteName, int rotate)
    {
        this.spriteName = spriteName;
        this.rotate = rotate;
    }
}
