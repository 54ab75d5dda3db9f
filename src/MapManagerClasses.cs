/*
 * Serializable tile data: an option holds weighted animation entries and PeekRandomAnimation rolls
 * a percentage to pick one. The building variant adds a position, a movable flag and an entrance
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public class MapTileAnimation
{
    [SerializeField]
    public int Percentage;

    [SerializeField]
    public string Animation;

    [SerializeField]
    public EDirection Direction = EDirection.NONE;
}

[Serializable]
public class MapTileOption
{
    public MapTileAnimation[] Animations;

    private bool isSortingArray = false;

    public MapTileAnimation PeekRandomAnimation
    {
        get
        {
            MapTileAnimation result = null;
            int percentage = 0;

            // With no entries, a roll of 0 to 10 out of 0 to 99 (11 chances in 100) gives a new
            // "cheer_f" animation; any other roll leaves the result null.
            if(null == this.Animations || 0 >= this.Animations.Length)
            {
                percentage = UnityEngine.Random.Range(0, 100);
                if(10 >= percentage)
                    result = new MapTileAnimation { Animation = "cheer_f" };
            }
            if (null != Animations && 0 < Animations.Length)
            {
                if(false == isSortingArray)
                {
                    Array.Sort(Animations, (x, y) => x.Percentage.CompareTo(y.Percentage));
                }

                percentage = UnityEngine.Random.Range(0, 100);

                int total = 0;

                // Entries are sorted ascending by Percentage and their weights summed as the loop
                // runs. With weights 30 and 50 and a roll of 40, the first is passed (40 > 30) and
                // the second is picked (40 <= 80); a roll above the total returns null.
                for (int i = 0; i < Animations.Length; i++)
                {
                    total += Animations[i].Percentage;

                    if (percentage <= total)
                    {
                        result = Animations[i];
                        break;
                    }
                }
            }

            return result;
        }
    }
}

[Serializable]
public class MapBuildingInTileOption : MapTileOption
{
    [Space(10)]
    public Vector2 Position;

    [Space(10)]
    public bool IsMovable;

    public bool isEntranceTile;
}
