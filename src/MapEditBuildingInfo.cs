/*
 * Plain data holder for one building's id, two integer pairs and three sprite lookup strings.
 */
using UnityEngine;

public class MapEditBuildingInfo
{
    public int id;
    public int px;
    public int py;
    public int sx;
    public int sy;
    public string path;
    public string atals;
    public string sprite;
}
