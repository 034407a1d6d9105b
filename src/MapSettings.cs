using UnityEngine;

/// <summary>
/// The map's settings, one in the scene, and the tile counts that the fire bar reads.
/// </summary>
public class MapSettings : MonoBehaviour
{
    public static MapSettings instance;

    [Header("Resources")]
    public int waterCount = 20;
    public float waterReplacementTime = 10f;
    public int seedCount = 5;
    public float seedReplacementTime = 20f;

    [Header("Plants")]
    public float plantLifetime = 60f;
    public float plantLifetimeVariance = 0.5f;

    [Header("Fire")]
    public float ignitionFrequency = 3f;
    public float saplingFlammability = 0.2f;
    public float plantFlammability = 0.4f;
    public float oldPlantFlammability = 0.6f;
    public float deadPlantFlammability = 0.9f;

    [Header("Tile Counts")]
    public int fireTileCount;
    public int dirtTileCount;
    public int plantTileCount;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Counts once before the first frame too, so that the counts are there for the first Update.
    /// </summary>
    private void Start()
    {
        Update();
    }

    private void Update()
    {
        fireTileCount = 0;
        dirtTileCount = 0;
        plantTileCount = 0;
        foreach (ITile tile in FindObjectsOfType(typeof(ITile)))
        {
            if (tile.tileType == ITile.TileType.PLANT_DIRT)
            {
                dirtTileCount++;
            }
            else if (tile.tileType == ITile.TileType.PLANT)
            {
                plantTileCount++;
            }
            else
            {
                continue;
            }
            if (tile.onFire)
            {
                fireTileCount++;
            }
        }
    }
}
