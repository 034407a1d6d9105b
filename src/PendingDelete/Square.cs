/*
 * A grid cell that holds one contents object and a list of neighbouring cells. Each frame it
 * mirrors the contents' kind into a numeric code and copies their fire flag. Each physics step it
 * either spreads fire to neighbours on a timer or ages unburnt contents. It also hands out
 * harvested resources and packs or unpacks its state as a ten-digit decimal number. When
 * generateFromValue is set, enabling the cell rebuilds its contents from that number through
 * FromVal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PendingDelete{
    public class Square : MonoBehaviour
    {
        //Yeah I know unions would be better but I don't want enums to be +4b for nothing
        [Header("References")]
        public List<Square> neighbors = new List<Square>();
        /// <summary>
        /// Null means an empty cell; Update, FixedUpdate, Ignite and GetResource all return early
        /// or do nothing in that case.
        /// </summary>
        public ISquareContainer contents;

        /// <summary>
        /// Stays -1 until Update first sees contents; then 1 water, 2 sand, 3 plant in dirt state,
        /// 4 other plant, 54 any other kind.
        /// </summary>
        public int contentType = -1;
        
        [Header("Generation")]
        public bool generateFromValue = false;
        /// <summary>
        /// The packed ten-digit state read and written by FromVal.
        /// </summary>
        public long value = 0;

        /// <summary>
        /// Overwritten from the contents every Update while contents exist, so setting it here
        /// alone does not last.
        /// </summary>
        public bool onFire = false;





        [Header("Events")]
        public UnityEvent onIgnited;
        public UnityEvent onExtinguished;

        void OnEnable()
        {
                
            // Runs on every enable, so contents are replaced each time the object is re-enabled.
            if(generateFromValue){
                FromVal(this,value);
            }
        }

        void Update(){
            if(contents!=null){
                if(contents is WaterOld){
                    contentType = 1;
                } else if(contents is Sand){
                    contentType = 2;
                } else if(contents is PlantOld){
                    if((contents as PlantOld).state==PlantOld.GrowthState.DIRT){
                        contentType = 3;
                    } else {
                        contentType = 4;
                    }
                } else
                {
                    contentType = 54;
                }
                

                onFire = contents.onFire;
            }
        }
        /// <summary>
        /// Burning contents spread fire but do not age; only unburnt contents call Age.
        /// </summary>
        void FixedUpdate()
        {
            if(contents==null) return;

            if(contents.onFire){
                // Fire spreads once every ignitionFrequency seconds of fixed time, and immediately
                // the first time since ignitionTimer starts at zero.
                if(ignitionTimer<=0){
                    foreach (Square neighbor in neighbors)
                    {
                        // Empty neighbours still pass this test, but Ignite returns at once for
                        // them.
                        if(!(neighbor.contents is Sand || neighbor.contents is WaterOld)){
                            Debug.Log("IGNI");
                            neighbor.Ignite();
                        }
                    };
                    ignitionTimer = MapSettings.instance.ignitionFrequency;
                } else {
                    ignitionTimer -= Time.fixedDeltaTime;
                }
            } else {
                contents.Age();
            }
            
        }
        /// <summary>
        /// Kept per cell and not reset when the fire goes out, so the next fire here may wait out
        /// leftover time before spreading.
        /// </summary>
        float ignitionTimer = 0;

        public void Ignite(){
            // The roll is compared with flammability, so a flammability of 0.3 gives about a 30%
            // chance per call, and 0 never ignites.
            float val = Random.Range(0f,1f);


            // Missing or burning contents are left alone, so the ignited event fires only once per
            // fire.
            if(contents==null || contents.onFire){
                return;
            }
            if(val < contents.GetFlammability()){
                contents.onFire = true;
                onIgnited.Invoke();
            }
        }
        public void Extinguish(){
            if(contents.onFire){
                contents.onFire = false;
                onExtinguished.Invoke();
            }
        }

        public enum ResourceType{
            NONE,
            WATER,
            SEEDS
        }

        /// <summary>
        /// Returns false with NONE and zero for empty, burning, or non-plant, non-water contents;
        /// otherwise the result and count come from Harvest.
        /// </summary>
        public bool GetResource(out ResourceType type,out int resourceCount){
            if(contents==null || contents.onFire){
                type = ResourceType.NONE;
                resourceCount = 0;
                return false;
            }

            if(contents is PlantOld){
                type = ResourceType.SEEDS;
            }

            else if(contents is WaterOld){
                type = ResourceType.WATER;
            }
            else {
                type = ResourceType.NONE;
                resourceCount = 0;
                return false;
            }

            return contents.Harvest(out resourceCount);
        }

        // Digits, most significant first:
        // 0 - Previously empty ? (plant created < 0)
        // 1 - Type: 0 Sand; 1 Water; 2 Dirt; 3 Plant
        // 2 - Time left until the harvested resource is restored (0-9)
        // 3 - Extra plant lifetime (0-9)
        // 4 - Alight ?
        // 5-9 - Creation time
        // INFORMATION REDUCED, VALUES ARE NOT PERFECTLY RESTORED

        public static long ToVal(Square s){
            // Unset digits stay zero, which is also the code for sand, for not alight and for no
            // pending regrowth.
            int[] digits = new int[10];
            PlantOld pc = null;
            WaterOld wc = null;
            if(s.contents is PlantOld){
                pc = (s.contents as PlantOld);
            } else if(s.contents is WaterOld){
                wc = (s.contents as WaterOld);
            }

            if(pc!=null){
                if(pc.created < 0){
                    digits[0] = 1;
                }
            } 

            if(pc!=null){
                if(pc.state==PlantOld.GrowthState.DIRT){
                    digits[1] = 2;
                } else {
                    digits[1] = 3;
                }
            }
            else if(wc!=null){
                digits[1] = 1;
            }

            if(pc!=null){
                if(pc.resourceAvailable==0){
                    // Counts down from 9 to 0 across the replacement time; with 10 s replacement
                    // and a harvest 2.5 s ago, t is 0.25, Lerp gives 6.75, truncated to 6.
                    digits[2] = (int) Mathf.Lerp(9,0,Mathf.Clamp01((Time.time-pc.harvestedTime)/MapSettings.instance.seedReplacementTime));
                }
            }
            else if(wc!=null){
                if(wc.resourceAvailable==0){
                    digits[2] = (int) Mathf.Lerp(9,0,Mathf.Clamp01((Time.time-wc.harvestedTime)/MapSettings.instance.waterReplacementTime));
                }
            }
            

            if(pc !=null){
                // With a base lifetime of 60 and an expected lifetime of 90, the ratio is 0.5,
                // giving 4.5, truncated to 4.
                digits[3] = (int) (Mathf.Clamp01((pc.expectedLifetime-MapSettings.instance.plantLifetime)/MapSettings.instance.plantLifetime)*9f);
            }
            
            if(s.contents.onFire){
                digits[4] = 1;
            }
            
            // Only the magnitude is kept, capped at 99999; the format rounds any fraction to a
            // whole number. The sign survives only for plants, through digit 0.
            float a = Mathf.Clamp(Mathf.Abs(s.contents.created),0,99999);
            string aS = a.ToString("00000");
            for (int i = 5; i < 10; i++)
            {
                digits[i] = int.Parse(aS.Substring(i-5,1));
            }

            // Only the top term needs the long suffix: 9 times 10^9 exceeds int range, while every
            // other term fits in an int.
            return digits[0]*1000000000L+digits[1]*100000000+digits[2]*10000000+digits[3]*1000000+digits[4]*100000+digits[5]*10000+digits[6]*1000+digits[7]*100+digits[8]*10+digits[9];
        }

        public static void FromVal(Square sq, long val){
            int[] digits = new int[10];
            // Zero padding lines position i up with digit i; 312000042 becomes 0312000042, a plant
            // with creation digits 00042.
            string dV = val.ToString("0000000000");
            // Storing the value means a later enable rebuilds the same state.
            sq.value = val;
            for (int i = 0; i < 10; i++)
            {
                digits[i] = int.Parse(dV.Substring(i,1));
            }

            // Only a plant receives the remaining digits; other kinds drop the timer and creation
            // digits. Type digits above 3 match no case and leave the old contents in place.
            switch(digits[1]){
                case 0:
                    sq.contents = new Sand();
                    break;
                
                case 1:
                    sq.contents = new WaterOld();
                    break;

                case 2:
                    sq.contents = new PlantOld();
                    (sq.contents as PlantOld).state = PlantOld.GrowthState.DIRT;
                    break;

                case 3:
                    sq.contents = new PlantOld();
                    (sq.contents as PlantOld).Initialize(digits, val);
                    break;
            }

            // Applied after the switch so that the new contents receive the flag.
            if(digits[4] == 1 && sq.contents != null){
                sq.contents.onFire = true;
            }
        }

    }


}
