/*
 * Tints a square's sprite each frame from what the square holds, and defines the container model
 * that those contents use. ISquareContainer keeps per-square resources, creation time and a fire
 * flag. Sand, WaterOld and PlantOld override how each of them reports flammability, ages and is
 * harvested. PlantOld moves through growth states by age, in thirds of its expected lifetime, and
 * DebugSquareSprites reads that state to pick a colour. Age must be called repeatedly from outside
 * for refills and growth to happen, because none of these classes schedule it themselves.
 */
using UnityEngine;

namespace PendingDelete
{
    public class DebugSquareSprites : MonoBehaviour
    {
        public Square square;
        public SpriteRenderer r;
        private static readonly Color SAND_COLOR = new Color(0.92f, 0.80f, 0.50f);
        private static readonly Color SAPLING    = new Color(0.70f, 1.00f, 0.40f);
        private static readonly Color TREE       = new Color(0.13f, 1.00f, 0.55f);
        private static readonly Color OLD        = new Color(0.35f, 1.00f, 0.45f);
        private static readonly Color DEAD       = new Color(0.60f, 0.60f, 0.56f);
        private static readonly Color DIRT       = new Color(0.65f, 0.75f, 0.50f);

        /// <summary>
        /// Looks up components on the same GameObject only when the inspector left the fields
        /// empty, so references that were already assigned are kept.
        /// </summary>
        private void OnEnable()
        {
            if (square == null)
            {
                square = GetComponent<Square>();
            }

            if (r == null)
            {
                r = GetComponent<SpriteRenderer>();
            }
        }

        private void Update()
        {
            // The null and Sand test comes first, so the onFire read below never touches a null
            // contents. Sand here is this namespace's container class, not the tile class of the
            // same name.
            if ((square.contents == null) || (square.contents is Sand))
            {
                r.color = SAND_COLOR;
            }
            else if (square.contents.onFire)
            {
                // Fire is checked before plant state, so a burning plant shows red whatever its
                // growth stage.
                r.color = Color.red;
            }
            else if (square.contents is PlantOld plant)
            {
                // Each growth state has its own tint, and DIRT falls through to the default case.
                switch (plant.state)
                {
                    case PlantOld.GrowthState.BABY:
                        r.color = SAPLING;
                        break;
                    case PlantOld.GrowthState.ADULT:
                        r.color = TREE;
                        break;
                    case PlantOld.GrowthState.OLD:
                        r.color = OLD;
                        break;
                    case PlantOld.GrowthState.DEAD:
                        r.color = DEAD;
                        break;
                    default:
                        r.color = DIRT;
                        break;
                }
            }
            else if (square.contents is WaterOld)
            {
                // Water never changes colour, so after painting it blue the component removes
                // itself and this square's Update stops running.
                r.color = Color.blue;
                Destroy(this);
            }
        }
    }

    /// <summary>
    /// The core logic contents of a square. Different square types have different contents.
    /// </summary>
    [System.Serializable]
    public abstract class ISquareContainer
    {
        /// <summary>
        /// Units a harvest can take; Harvest hands all of them out in one call.
        /// </summary>
        public int resourceAvailable;
        /// <summary>
        /// Time.time when Initialize ran, and GetAge measures from it. A negative value makes the
        /// age larger than the time played.
        /// </summary>
        public float created;
        public bool onFire;
        /// <summary>
        /// Stays at -1 until the first harvest, and the refill checks measure elapsed time from it.
        /// </summary>
        public float harvestedTime = -1;

        /// <summary>
        /// Returns the the flammability of this container, given its nature and its age.
        /// </summary>
        public abstract float GetFlammability();

        /// <summary>
        /// Times actions and modifications to this container to its current age.
        /// </summary>
        public abstract void Age();
        
        /// <summary>
        /// Attempts to harvest resources from this container.
        /// </summary>
        /// <param name="harvested">The amount harvested, given fractional resource counts.</param>
        /// <returns>False if there were no resources available, true if resources were attained.</returns>
        public virtual bool Harvest(out int harvested)
        {
            // Everything available goes out at once: with 3 available, harvested is 3 and 0 is
            // left, and harvestedTime is stamped for the refill timers.
            if (resourceAvailable > 0)
            {
                harvested = resourceAvailable;
                resourceAvailable = 0;
                harvestedTime = Time.time;
                return true;
            }
            else
            {
                harvested = 0;
                return false;
            }
        }

        /// <summary>
        /// Resets "age" to zero for this container.
        /// </summary>
        public virtual void Initialize()
        {
            created = Time.time;
        }

        /// <returns>The current age of this container regardless of its nature.</returns>
        public virtual float GetAge()
        {
            return Time.time - created;
        }
    }

    /// <summary>
    /// Square with sand in it, which can't be set on fire.
    /// </summary>
    [System.Serializable]
    public class Sand : ISquareContainer
    {
        public override void Age() { }
        public override float GetFlammability() { return 0; }
        /// <summary>
        /// Sand yields nothing even if resourceAvailable was set.
        /// </summary>
        public override bool Harvest(out int harvested)
        {
            harvested = 0;
            return false;
        }
    }

    [System.Serializable]
    public class WaterOld : ISquareContainer
    {
        public override void Age() {
            // With harvestedTime still -1, the refill test reads Time.time + 1 >=
            // waterReplacementTime. For example, with a replacement time of 5, a water square
            // below waterCount fills at 4 seconds of play.
            if (resourceAvailable != MapSettings.instance.waterCount)
            {
                // Check if the square has finished regenerating.
                if (Time.time - harvestedTime >= MapSettings.instance.waterReplacementTime)
                {
                    resourceAvailable = MapSettings.instance.waterCount;
                }
            }
        }
        public override float GetFlammability() { return 0; }
    }

    /// <summary>
    /// Square with vegetation in it, can be set on fire.
    /// </summary>
    [System.Serializable]
    public class PlantOld : ISquareContainer
    {
        /// <summary>
        /// Age only advances BABY, ADULT and OLD, one step per call, while DIRT and DEAD stay as
        /// they are.
        /// </summary>
        public enum GrowthState
        {
            DIRT,
            BABY,
            ADULT,
            OLD,
            DEAD
        }

        public GrowthState state;
        /// <summary>
        /// Seconds from creation to death; the BABY, ADULT and OLD stages each last a third of it.
        /// </summary>
        public float expectedLifetime;
        /// <summary>
        /// Set together with every state change, and GetFlammability returns it unchanged.
        /// </summary>
        private float plantFlammability;

        public override void Initialize()
        {
            base.Initialize();
            // Random.Range with floats includes both ends, so the lifetime falls between
            // plantLifetime and plantLifetime times (1 + variance). For example, 90 and 0.5 give
            // 90 to 135 seconds.
            expectedLifetime = MapSettings.instance.plantLifetime * Random.Range(1f, 1f + MapSettings.instance.plantLifetimeVariance);
        }

        /// <summary>
        /// Rebuilds a plant from packed digits: vals[0] flips the sign of created, vals[1] equal to
        /// 2 leaves dirt, vals[3] scales the lifetime and vals[4] sets burning.
        /// </summary>
        public void Initialize(int[] vals, long val)
        {
            if (vals[1] == 2)
            {
                state = GrowthState.DIRT;
            }
            else
            {
                // InverseLerp maps vals[3] from 0..9 onto 0..1, so the lifetime runs from one to
                // two plantLifetimes; for example, vals[3] = 9 with plantLifetime 90 gives 180.
                expectedLifetime = MapSettings.instance.plantLifetime * (1f + Mathf.InverseLerp(0, 9, vals[3]));
                // val is padded to ten digits and its last five are parsed as the upper bound. For
                // val = 1234567890 the bound is 67890, so created becomes 67890, while any val
                // from 0 to 99999 is its own bound and passes through.
                created = Mathf.Clamp(val, 0, int.Parse(val.ToString("0000000000").Substring(5, 5)));
                // A negative created pushes the age past the time played, so a restored plant can
                // start already grown.
                if (vals[0] == 1) created *= -1;

                // Uses the same thirds rule as Age, so the restored state matches what aging would
                // have reached; with expectedLifetime 90, an age of 45 gives ADULT.
                if (GetAge() < expectedLifetime / 3)
                {
                    state = GrowthState.BABY;
                    plantFlammability = MapSettings.instance.saplingFlammability;
                }
                else if (GetAge() < expectedLifetime * 2 / 3)
                {
                    state = GrowthState.ADULT;
                    plantFlammability = MapSettings.instance.plantFlammability;
                }
                else if (GetAge() < expectedLifetime)
                {
                    state = GrowthState.OLD;
                    plantFlammability = MapSettings.instance.oldPlantFlammability;
                }
                else
                {
                    state = GrowthState.DEAD;
                    plantFlammability = MapSettings.instance.deadPlantFlammability;
                }
            }

            // Only unburnt ADULT or OLD plants carry seeds, and a vals[2] of 0 restores the full
            // seedCount.
            onFire = vals[4] == 1;
            if (!onFire && (state == GrowthState.ADULT || state == GrowthState.OLD))
            {
                if (vals[2] == 0)
                {
                    resourceAvailable = MapSettings.instance.seedCount;
                }
                else
                {
                    // For example, vals[2] = 3 with seedReplacementTime 18 backdates the harvest
                    // by 12 seconds, leaving 6 before an ADULT plant's Age refills the seeds.
                    resourceAvailable = 0;
                    // vals[2] is the time left as ToVal writes it, 9 just harvested, so the last
                    // harvest is backdated by (9 - vals[2])/9 of seedReplacementTime.
                    harvestedTime = Time.time - Mathf.InverseLerp(9, 0, vals[2])*MapSettings.instance.seedReplacementTime;
                }
            }
        }

        public override float GetFlammability() { return plantFlammability; }

        public override void Age()
        {
            // Plants won't update state if they're on fire
            if (!onFire)
            {
                switch (state)
                {
                    case GrowthState.BABY:
                        // Reaching adulthood fills the seeds at once.
                        if (GetAge() >= expectedLifetime / 3)
                        {
                            state = GrowthState.ADULT;
                            resourceAvailable = MapSettings.instance.seedCount;
                            plantFlammability = MapSettings.instance.plantFlammability;
                        }

                        break;
                    case GrowthState.ADULT:
                        // Turning OLD refills the seeds, so the regrow check below then finds them
                        // full and does nothing.
                        if (GetAge() >= expectedLifetime * 2 / 3)
                        {
                            state = GrowthState.OLD;
                            resourceAvailable = MapSettings.instance.seedCount;
                            plantFlammability = MapSettings.instance.oldPlantFlammability;
                        }
                        
                        // Only ADULT plants regrow seeds after a harvest; OLD ones keep whatever
                        // is left, and DEAD ones are emptied.
                        if (resourceAvailable != MapSettings.instance.seedCount)
                        {
                            // Check if the square has finished regenerating.
                            if (Time.time - harvestedTime >= MapSettings.instance.seedReplacementTime)
                            {
                                resourceAvailable = MapSettings.instance.seedCount;
                            }
                        }
                        break;
                    case GrowthState.OLD:
                        if (GetAge() >= expectedLifetime)
                        {
                            state = GrowthState.DEAD;
                            resourceAvailable = 0;
                            plantFlammability = MapSettings.instance.deadPlantFlammability;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
