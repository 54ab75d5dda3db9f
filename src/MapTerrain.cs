/*
 * A map terrain tile that stores a terrain value for each of its four sides and builds a sprite
 * name from them. SetTerrain updates one side or all four and can refresh the renderers at once.
 * Refresh shows the matching atlas sprite and, for an all-1 tile, an optional decorative variation
 * chosen at random in Awake.
 */
using UnityEngine;

public class MapTerrain : MonoBehaviour
{
    private const string TERRAIN_ATLAS = "Tile/Terrain";
    private const string TERRAIN_NAME = "tile_{0}";

    private const string VARIATION_ATLAS = "Tile/Tile";
    private const string VARIATION_NAME = "Terrain_Variation-{0}_{1}";

    [SerializeField]
    int terrainType;

    [SerializeField]
    string spriteName;

    public SpriteRenderer spriteTerrain;
    public SpriteRenderer spriteVartiation;

    [Space(10)]
    public byte bottom;
    public byte left;
    public byte right;
    public byte top;

    public int variation = -1;

    private void Awake()
    {
        // A roll below 7 out of 0 to 99 (7 chances in 100) assigns a variation from 0 to 8;
        // otherwise it stays -1 and no overlay is drawn.
        if (Random.Range(0, 100) < 7)
        {
            this.variation = Random.Range(0, 9);
        }
    }

    public void SetTerrain(byte value, int? nDirection = null, bool updateResource = true)
    {
        if (nDirection.HasValue)
        {
            // Direction indices map as 0 bottom, 1 right, 2 left and 3 top; a null direction sets
            // all four sides.
            switch (nDirection)
            {
                case 0: this.bottom = value; break;
                case 1: this.right = value; break;
                case 2: this.left = value; break;
                case 3: this.top = value; break;
            }
        }
        else
        {
            this.bottom = value;
            this.right = value;
            this.left = value;
            this.top = value;
        }

        // The sides are packed as decimal digits in bottom-left-right-top order. Bottom 1, left 2,
        // right 1 and top 1 give 1211 and the sprite "tile_1211". A side of 10 or more carries
        // into the next digit.
        this.terrainType = this.bottom * 1000 + this.left * 100 + this.right * 10 + this.top;
        this.spriteName = string.Format(TERRAIN_NAME, this.terrainType);

        if (updateResource)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Only the side values are zeroed; terrainType, spriteName and the renderers stay as they were
    /// until Refresh or SetTerrain runs.
    /// </summary>
    public void Clear()
    {
        bottom = 0;
        left = 0;
        right = 0;
        top = 0;
    }

    public void Refresh()
    {
        // A tile with any empty side shows nothing, including its variation overlay.
        if (bottom == 0 || left == 0 || right == 0 || top == 0)
        {
            spriteTerrain.enabled = false;
            this.spriteVartiation.enabled = false;
        }
        else
        {
            spriteTerrain.sprite = ResourceManager.Instance.LoadSpriteInAtlas(TERRAIN_ATLAS, this.spriteName);
            spriteTerrain.enabled = true;

            if (variation >= 0 && bottom == 1 && left == 1 && right == 1 && top == 1)
            {
                this.spriteVartiation.sprite = ResourceManager.Instance.LoadSpriteInAtlas(VARIATION_ATLAS, string.Format(VARIATION_NAME, terrainType, variation));
                this.spriteVartiation.enabled = true;
            }
            else
            {
                this.spriteVartiation.enabled = false;
            }
        }
    }
}
