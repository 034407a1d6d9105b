using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The base of the map's tiles. A tile set to generate from a packed value unpacks it when enabled,
/// reading the digits that PendingDelete.Square.ToVal writes.
/// </summary>
public abstract class ITile : MonoBehaviour
{
    public enum PlantGrowthState
    {
        NOT_APPLICABLE,
        DIRT,
        SAPLING,
        ADULT,
        OLD,
        DYING
    }

    /// <summary>
    /// Numbered as the type digit of a packed value.
    /// </summary>
    public enum TileType
    {
        SAND,
        WATER,
        PLANT_DIRT,
        PLANT
    }

    [Header("References")]
    public ITile[] neighbors;

    [Header("Generation")]
    public bool generateFromValue = false;
    public long value = 0;

    [Header("State")]
    public TileType tileType;
    public PlantGrowthState plantGrowth;
    public bool onFire;
    public bool hasResources;

    [Header("Events")]
    public UnityEvent onIgnition;

    protected void OnEnable()
    {
        if (generateFromValue)
        {
            Unpack(value);
        }
    }

    public virtual void Ignite()
    {
        if (!onFire)
        {
            onFire = true;
            onIgnition.Invoke();
        }
    }

    public virtual void Extinguish()
    {
        onFire = false;
    }

    public virtual void Unpack(long value)
    {
        string digits = value.ToString("0000000000");
        tileType = (TileType)(digits[1] - '0');
        onFire = digits[4] == '1';
        hasResources = digits[2] == '0';
        plantGrowth = tileType == TileType.PLANT_DIRT ? PlantGrowthState.DIRT : PlantGrowthState.NOT_APPLICABLE;
        if (tileType == TileType.PLANT)
        {
            // As PendingDelete.PlantOld.Initialize reads them: digit 3 adds up to one more
            // lifetime, digits 5-9 are the creation time, negative when digit 0 is 1.
            float lifetime = MapSettings.instance.plantLifetime * (1f + Mathf.InverseLerp(0, 9, digits[3] - '0'));
            float created = int.Parse(digits.Substring(5, 5)) * (digits[0] == '1' ? -1 : 1);
            float age = Time.time - created;
            if (age < lifetime / 3)
            {
                plantGrowth = PlantGrowthState.SAPLING;
            }
            else if (age < lifetime * 2 / 3)
            {
                plantGrowth = PlantGrowthState.ADULT;
            }
            else if (age < lifetime)
            {
                plantGrowth = PlantGrowthState.OLD;
            }
            else
            {
                plantGrowth = PlantGrowthState.DYING;
            }
        }
    }
}
