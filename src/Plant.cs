/*
 * Runs a tile's plant life cycle from per-frame timers. While burning, the plant may spread fire
 * to its neighbours and steps down one stage every burnDownRate seconds; otherwise it steps up one
 * stage every third of plantLifetime. Each state change raises plantGrowthStateChange or
 * burnedDownStateChange, and SwapVisuals, which listens to both, shows the matching material and
 * object group. PlantSeed and Extinguish are the outside entry points that turn dirt, or a burning
 * dying plant, back into a sapling.
 */
using UnityEngine;

public class Plant : ITile
{

    [Header("Burndown Settings")]
    public float burnDownRate = 30f;

    [Header("Growth Visuals")]
    public Material dirtMat;
    public Material plantMat;
    public Renderer blockRenderer;
    public GameObject[] dirtObjects;
    public GameObject[] saplingObjects;
    public GameObject[] adultTreeObjects;
    public GameObject[] oldTreeObjects;
    public GameObject[] dyingTreeObjects;

    [Header("Plant Events")]
    public PlantEvent plantGrowthStateChange;
    public PlantEvent burnedDownStateChange;

    /// <summary>
    /// Seconds burned since the last burn-down step; Extinguish and each step reset it.
    /// </summary>
    private float burndownTimer;
    /// <summary>
    /// Seconds unburnt since the last growth step; seeding, ignition and each step reset it.
    /// </summary>
    private float growthTimer;
    /// <summary>
    /// Counts down while burning, so the first spread roll on this tile comes after one second and
    /// later rolls after ignitionFrequency.
    /// </summary>
    private float ignitionTimer = 1f;
    private bool seeded;



    /// <summary>
    /// Subscribing SwapVisuals to both events keeps the models in step with every change that
    /// raises them, and onIgnition resets growth through IgnitePlant.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnable();
        onIgnition.AddListener(IgnitePlant);
        burnedDownStateChange.AddListener(p => Debug.Log("Plant burned down to " + p));
        plantGrowthStateChange.AddListener(p => Debug.Log("Plant grew up to " + p));
        burnedDownStateChange.AddListener(SwapVisuals);
        plantGrowthStateChange.AddListener(SwapVisuals);
    }

    /// <summary>
    /// This method raises no plant event, so the visuals are refreshed from plantGrowth directly.
    /// </summary>
    public override void Unpack(long value)
    {
        base.Unpack(value);
        SwapVisuals(plantGrowth);
    }

    [System.Serializable]
    public class PlantEvent : UnityEngine.Events.UnityEvent<PlantGrowthState>
    {
    }

    private void Update()
    {
        if (onFire)
        {
            // Ignition logic.
            // See if this tile will ignite surrounding plants.
            if (ignitionTimer > 0)
            {
                ignitionTimer -= Time.deltaTime;
            }
            else
            {
                // Once ignitionTimer runs out, a 1-in-5 roll ignites every neighbour at once. The
                // timer restarts at ignitionFrequency whether or not the roll hit.
                if (Random.Range(0f, 5f) <= 1f)
                {
                    foreach (ITile t in neighbors)
                    {
                        if (t != null)
                        {
                            t.Ignite();
                        }
                    }
                }
                ignitionTimer = MapSettings.instance.ignitionFrequency;
            }

            // Burndown logic.
            // Reduces current Plant's state over time.
            if (burndownTimer >= burnDownRate)
            {
                BurnDown();
            }
            else
            {
                burndownTimer += Time.deltaTime;
            }
        }
        else
        {
            // Growth logic.
            // Grows plants if they have enough time and are not on fire.
            if (plantGrowth != PlantGrowthState.DIRT)
            {
                if (growthTimer >= MapSettings.instance.plantLifetime / 3f)
                {
                    Grow();
                }
                else
                {
                    growthTimer += Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Each step drops one stage: SAPLING and DYING fall to dirt and switch tileType to PLANT_DIRT,
    /// while ADULT and OLD fall to DYING. NOT_APPLICABLE returns before the timer reset, and DIRT
    /// matches no case, so it only resets the timer.
    /// </summary>
    private void BurnDown()
    {
        switch (plantGrowth)
        {
            case PlantGrowthState.NOT_APPLICABLE:
                return;
            case PlantGrowthState.SAPLING:
                plantGrowth = PlantGrowthState.DIRT;
                tileType = TileType.PLANT_DIRT;
                burnedDownStateChange.Invoke(PlantGrowthState.DIRT);
                break;
            case PlantGrowthState.ADULT:
                plantGrowth = PlantGrowthState.DYING;
                burnedDownStateChange.Invoke(PlantGrowthState.DYING);
                break;
            case PlantGrowthState.OLD:
                plantGrowth = PlantGrowthState.DYING;
                burnedDownStateChange.Invoke(PlantGrowthState.DYING);
                break;
            case PlantGrowthState.DYING:
                plantGrowth = PlantGrowthState.DIRT;
                tileType = TileType.PLANT_DIRT;
                burnedDownStateChange.Invoke(PlantGrowthState.DIRT);
                break;
        }
        burndownTimer = 0f;
    }

    private void Grow()
    {
        // OLD, DYING, DIRT and NOT_APPLICABLE take the default and return before the reset, so
        // once OLD the plant stays OLD until fire changes it.
        switch (plantGrowth)
        {
            case PlantGrowthState.SAPLING:
                plantGrowth = PlantGrowthState.ADULT;
                plantGrowthStateChange.Invoke(PlantGrowthState.ADULT);
                break;
            case PlantGrowthState.ADULT:
                plantGrowth = PlantGrowthState.OLD;
                plantGrowthStateChange.Invoke(PlantGrowthState.OLD);
                break;
            default:
                return;
        }
        growthTimer = 0f;
    }

    /// <summary>
    /// Restarting growthTimer means growth after the fire is out counts from zero again.
    /// </summary>
    private void IgnitePlant()
    {
        growthTimer = 0f;
        if (seeded)
        {
            seeded = false;
        }
    }

    /// <summary>
    /// Only a burning DYING plant is revived as a SAPLING, and that test runs before
    /// base.Extinguish.
    /// </summary>
    public override void Extinguish()
    {
        if (onFire && plantGrowth == PlantGrowthState.DYING)
        {
            OnSeeded();
        }
        burndownTimer = 0f;
        base.Extinguish();
    }

    /// <summary>
    /// Seeds only unburnt dirt; UseResource in PlayerController checks the same conditions before
    /// spending a seed.
    /// </summary>
    public void PlantSeed()
    {
        if (!onFire && plantGrowth == PlantGrowthState.DIRT)
        {
            OnSeeded();
        }
    }

    /// <summary>
    /// Shared by seeding and revival: it sets SAPLING, marks the tile as PLANT and restarts growth
    /// from zero.
    /// </summary>
    private void OnSeeded()
    {
        plantGrowth = PlantGrowthState.SAPLING;
        plantGrowthStateChange.Invoke(PlantGrowthState.SAPLING);
        tileType = TileType.PLANT;
        growthTimer = 0f;
    }

    private void SwapVisuals(PlantGrowthState newState)
    {

        // DIRT gets dirtMat and every other state gets plantMat; a missing renderer is skipped.
        if (blockRenderer != null)
        {
            if (newState == PlantGrowthState.DIRT)
            {
                blockRenderer.material = dirtMat;
            }
            else
            {
                blockRenderer.material = plantMat;
            }
        }
        // Each growth state matches at most one group, so the others are hidden, and
        // NOT_APPLICABLE hides all five.
        SetActive(dirtObjects, newState == PlantGrowthState.DIRT);
        SetActive(saplingObjects, newState == PlantGrowthState.SAPLING);
        SetActive(adultTreeObjects, newState == PlantGrowthState.ADULT);
        SetActive(oldTreeObjects, newState == PlantGrowthState.OLD);
        SetActive(dyingTreeObjects, newState == PlantGrowthState.DYING);
    }

    private void SetActive(GameObject[] objects, bool active)
    {
        if (objects.Length > 0)
        {
            foreach (GameObject g in objects)
            {
                g.SetActive(active);
            }
        }
    }
}
