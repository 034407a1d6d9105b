/*
 * Drives the player character. Each frame it reads input to gather or spend one resource unit on
 * the tile the InteractBox last touched, then moves the character and turns it to face along the
 * ground plane. The player carries one resource type at a time, water or seeds, and switching type
 * discards the current load. Health and resource changes are pushed to UI objects; zero health, or
 * UIManager's end checks, lead to GameOver or GameWin, which stop all audio and fill in the end
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Health runs from 0 to 3, matching the three HealthPoint objects that ChangeHealth toggles.
    /// </summary>
    private int maxHealth = 3;
    /// <summary>
    /// The resource cap, which ChangeResource also divides by to size the bar.
    /// </summary>
    private int maxResources = 20;
    public float rotationRate = 45f;
    public float speed = 5f;
    public Animator koalaAnimator;
    public UIManager uiManager;
    public GameObject healthUI;
    public GameObject resourceBarUI;
    public GameObject gameOverWrapper;
    private int health;
    public InteractBox interactBox;

    public enum PlayerState {
        Normal,
        Water,
        Planter,
    }

    /// <summary>
    /// Normal until the first gather; after that it is Water or Planter and says what resource
    /// holds.
    /// </summary>
    private PlayerState playerState;
    private int resource;

    private AudioSource[] allAudioSources;

    private void Start()
    {
        health = maxHealth;
        resource = 0;
        playerState = PlayerState.Normal;
    }

    // Update is called once per frame
    private void Update() {
        // Cleared before the input, so a use this frame stays set until the animator reads it.
        koalaAnimator.SetBool("using resource", false);
        // Checks if E key or right mouse button is pressed down
        // Used for getting a resource from a tile
        if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Mouse1)) {
            Debug.Log("E was pressed. ");
            // GetKey fires every frame the key is held, so holding gather adds one unit per frame
            // up to the cap, and gathering wins over using when both are pressed.
            AttemptResourceGather();
        } 
        // Checks if Space key or left mouse button is pressed.
        // Used for using a resource on a tile. 
        else if (Input.GetKeyDown(KeyCode.Space) || Input.GetKey(KeyCode.Mouse0)) {
            Debug.Log("Spacebar was pressed. ");
            // Space acts once per press, but the left mouse button spends a unit every frame it is
            // held.
            UseResource();
        }


        Move();
    }

    private void OnTriggerEnter(Collider other) {
        ITile t = other.gameObject.GetComponent<ITile>();
        Debug.Log("Standing On " + t.name);
    }


    private void Move() {

        Vector3 pos = transform.position;

        // Each sign is -1, 0 or 1; opposite keys cancel out.
        int xSign = 0;
        int zSign = 0;

        bool isMoving = false;

        if (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow) ) {
            zSign ++;
            isMoving = true;
        } 
        if (Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow)) {
            zSign--;
            isMoving = true;
        }
        if (Input.GetKey("d") || Input.GetKey(KeyCode.RightArrow)) {
            xSign++;
            isMoving = true;
        }
        if (Input.GetKey("a") || Input.GetKey(KeyCode.LeftArrow) ) {
            isMoving = true;
            xSign--;
        } 

        // The moving value reaches the animator only while alive; at zero health, isAlive is set
        // false instead.
        if (health > 0) {
            if (isMoving) {
                koalaAnimator.SetFloat("isMoving", 1f);
            } else {
                koalaAnimator.SetFloat("isMoving", 0f);
            }
        } else {
            koalaAnimator.SetBool("isAlive", false);
        }

        // Each axis moves by speed per second, so a diagonal covers about 1.41 times the distance:
        // speed 5 gives about 7.07 units a second. LookAt aims one unit ahead along the move so
        // the model faces where it goes.
        if (xSign != 0 || zSign != 0) {
            if (xSign == 0) {
                if (zSign == -1) {
                    pos.z -= speed * Time.deltaTime;
                    transform.LookAt(new Vector3(pos.x, pos.y, pos.z - 1f));

                } else if (zSign == 1) {
                    pos.z += speed * Time.deltaTime;
                    transform.LookAt(new Vector3(pos.x, pos.y, pos.z + 1f));

                }

            } else { 
                if (xSign == 1) {
                    switch (zSign) {
                        case 1:
                            pos.x += speed * Time.deltaTime;
                            pos.z += speed * Time.deltaTime;
                            transform.LookAt(new Vector3(pos.x + 1f, pos.y, pos.z + 1f));
                            break;
                        case 0:
                            pos.x += speed * Time.deltaTime;
                            transform.LookAt(new Vector3(pos.x + 1f, pos.y, pos.z));
                            break;
                        case -1:
                            pos.x += speed * Time.deltaTime;
                            pos.z -= speed * Time.deltaTime;    
                            transform.LookAt(new Vector3(pos.x + 1f, pos.y, pos.z - 1f));
                            break;
                    }
                } else if (xSign == -1) {
                    switch (zSign) {
                        case 1:
                            pos.x -= speed * Time.deltaTime;
                            pos.z += speed * Time.deltaTime;
                            transform.LookAt(new Vector3(pos.x - 1f, pos.y, pos.z + 1f));
                            break;
                        case 0:
                            pos.x -= speed * Time.deltaTime;
                            transform.LookAt(new Vector3(pos.x - 1f, pos.y, pos.z));
                            break;
                        case -1:
                            pos.x -= speed * Time.deltaTime;
                            pos.z -= speed * Time.deltaTime;    
                            transform.LookAt(new Vector3(pos.x - 1f, pos.y, pos.z - 1f));
                            break;
                    }
                }  
            }
            
        }

        // Clamping after the move keeps the position inside this fixed rectangle whatever the
        // input.
        pos.x = Mathf.Clamp(pos.x, 1f, 296f);
        pos.z = Mathf.Clamp(pos.z, 1f, 294f);

        transform.position = pos;


    }

    /// <summary>
    /// Health never drops below zero, and the step to zero runs ChangeHealth, which ends the game.
    /// </summary>
    public void HurtPlayer() {
        Debug.Log("hurt");

        if (health > 0) {
            health -= 1;
            ChangeHealth();
        }
    }

    // Gives the player 1 health
    // Caps at max health
    public void HealPlayer() {
        if (health < maxHealth)
        {
            health += 1;
            ChangeHealth();
        }
    }

    /// <summary>
    /// Only tiles reporting hasResources give anything, and each call adds one unit to the player
    /// without taking anything from the tile here.
    /// </summary>
    public void AttemptResourceGather()
    {
        ITile lastCollidedTile = interactBox.GetLastCollidedTile();

        if (lastCollidedTile.hasResources)
        {
            // if targetedComponent is water
            if (lastCollidedTile.CompareTag("Water"))
            {
                // does NOT already have water
                if (playerState != PlayerState.Water)
                {
                    // Switching to water empties a seed load first, so the bar never mixes types,
                    // and the bar colour and icon change with it.
                    playerState = PlayerState.Water;
                    resourceBarUI.GetComponent<Image>().color = new Color32(18, 118, 159, 255);
                    uiManager.setResourceIcon("Water");
                    resource = 0;
                }
                GetResource();
            }
            // if targetComponent is plant/dirt
            else if (lastCollidedTile.CompareTag("Plant") || lastCollidedTile.CompareTag("Dirt"))
            {
                // if plant is old or adult plant
                ITile.PlantGrowthState growthState = lastCollidedTile.plantGrowth;
                // Saplings, dying plants and dirt give no seeds.
                if (growthState == ITile.PlantGrowthState.ADULT || growthState == ITile.PlantGrowthState.OLD)
                {
                    if (playerState != PlayerState.Planter)
                    {
                        playerState = PlayerState.Planter;
                        resourceBarUI.GetComponent<Image>().color = new Color32(86, 176, 97, 255);
                        uiManager.setResourceIcon("Planter");
                        resource = 0;
                    }
                    GetResource();
                }
            }
        }
    }

    public void UseResource()
    {
        ITile lastCollidedTile = interactBox.GetLastCollidedTile();
        Debug.Log("onfire? " + lastCollidedTile.onFire.ToString());

        // Water only works on a burning tile and seeds only on unburnt DIRT, each use costing one
        // unit.
        // The seed branch casts to Plant, so any tile in the DIRT state must be a Plant.
        if (playerState == PlayerState.Water && lastCollidedTile.onFire && resource > 0)
        {

            lastCollidedTile.Extinguish();
            RemoveResource();
            Debug.Log("Still on fire? " + lastCollidedTile.onFire.ToString());

        }
        else if (playerState == PlayerState.Planter && lastCollidedTile.plantGrowth == ITile.PlantGrowthState.DIRT && !lastCollidedTile.onFire && resource > 0)
        {
            ((Plant)lastCollidedTile).PlantSeed();
            RemoveResource();
            Debug.Log("Still dirt? " + lastCollidedTile.CompareTag("Dirt").ToString());
        }
    }

    //Gives the player 1 resource
    //Caps at max resources
    public void GetResource()
    {
        // At 20 units, further gathers are ignored and the bar stays at full width.
        if (resource < maxResources)
        {
            resource += 1;
            Debug.Log(resource);
            ChangeResource();
        }
    }

    //Reduces the player's resource by 1
    public void RemoveResource()
    {
        if (resource > 0)
        {
            // The animator flag below is raised only when a unit is actually spent.
            resource -= 1;
            Debug.Log(resource);
            ChangeResource();
            koalaAnimator.SetBool("using resource", true);
        }
    }

    public void ChangeResource()
    {
        // The float cast keeps the division from truncating; 5 of 20 units scales the bar to 0.25
        // wide.
        float multiplier = (float)resource / maxResources;
        resourceBarUI.transform.localScale = new Vector3(multiplier, 1, 1);
    }

    /* Change Health UI
     * 
     *      0   1   2   3
     *      -   -   -   -
     * hp1  0   1   1   1
     * hp2  0   0   1   1
     * hp3  0   0   0   1
     * 
     * koala killed at 0
     */
    public void ChangeHealth()
    {
        switch(health)
        {
            // Zero health ends the game without touching the health icons.
            case 0:
                Debug.Log("dead");

                // end game logic
                // show game over / summary screen

                GameOver();
                break;
            case 1:
                healthUI.transform.Find("HealthPoint1").gameObject.SetActive(true);
                healthUI.transform.Find("HealthPoint2").gameObject.SetActive(false);
                healthUI.transform.Find("HealthPoint3").gameObject.SetActive(false);
                break;
            case 2:
                healthUI.transform.Find("HealthPoint1").gameObject.SetActive(true);
                healthUI.transform.Find("HealthPoint2").gameObject.SetActive(true);
                healthUI.transform.Find("HealthPoint3").gameObject.SetActive(false);
                break;
            case 3:
                healthUI.transform.Find("HealthPoint1").gameObject.SetActive(true);
                healthUI.transform.Find("HealthPoint2").gameObject.SetActive(true);
                healthUI.transform.Find("HealthPoint3").gameObject.SetActive(true);
                break;
        }
    }

    void StopAllAudio() {
        // Every AudioSource in the scene is stopped, not only this object's.
        allAudioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource sounds in allAudioSources) 
        {
            sounds.Stop ();
        }  
    }


    public void GameOver() {
        StopAllAudio();
        // The end screen's first child is shown before the lookups because GameObject.Find only
        // returns active objects.
        gameOverWrapper.transform.GetChild(0).gameObject.SetActive(true);
        GameObject.Find("EndTimeText").GetComponent<Text>().text = "TIME: " + uiManager.GetTime();
        GameObject.Find("EndPointsText").GetComponent<Text>().text = "POINTS: " + uiManager.GetPoints();
    }

    public void GameWin() {
        StopAllAudio();
        gameOverWrapper.transform.GetChild(0).gameObject.SetActive(true);
        GameObject.Find("MainEndText").GetComponent<Text>().text = "CONGRATULATIONS";
        GameObject.Find("EndTimeText").GetComponent<Text>().text = "TIME: " + uiManager.GetTime();
        // The 1000-point win bonus is added only to the shown score; the count in UIManager stays
        // unchanged.
        GameObject.Find("EndPointsText").GetComponent<Text>().text = "POINTS: " + (uiManager.GetPoints() + 1000);
    }

}
