/*
 * Keeps the run's clock and score and decides when the run ends. A coroutine ticks once a second,
 * adding time and points and comparing burning tiles against plant and dirt tiles from
 * MapSettings. Update redraws the text every frame from those counters. PlayerController reads the
 * counters for the end screen and calls setResourceIcon to switch icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour
{
    private int timer;
    private int points;
    private int pPerSec;
    private Text timeUI;
    private Text pointsUI;
    private Text pPerSecUI;
    private Text gameOverScreen;
    public PlayerController playerController;
    public Image fireProgressImage;
    public GameObject normalIcon;
    public GameObject waterIcon;
    public GameObject planterIcon;

    public GameObject player;

    private bool stillPlaying = true;

    // Start is called before the first frame update
    void Start()
    {
        // The texts and fire bar are found by object name, so those objects must exist and be
        // active when Start runs.
        timeUI = GameObject.Find("TimeText").GetComponent<Text>();
        pointsUI = GameObject.Find("PointsText").GetComponent<Text>();
        pPerSecUI = GameObject.Find("PointsPerSecText").GetComponent<Text>();
        fireProgressImage = GameObject.Find("FireProgressBar").GetComponent<Image>();
        playerController = player.GetComponent<PlayerController>();
        timer = 0;
        points = 0;
        pPerSec = 1;
        StartCoroutine(OncePerSecond());
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUI();
    }

    IEnumerator OncePerSecond()
    {
        // The loop runs once more after an end is reached, updating the bar and waiting a second
        // before it exits.
        while (stillPlaying) {

            timer += 1;
            points += pPerSec;
            int numPlantFires = MapSettings.instance.fireTileCount; 
            int numDirts = MapSettings.instance.dirtTileCount; 
            int numPlant = MapSettings.instance.plantTileCount; 
            
            Debug.Log("Fire Count " + numPlantFires.ToString());
            Debug.Log("Dirt Count " + numDirts.ToString());
            Debug.Log("Plant Count " + numPlant.ToString());
            // Each burning tile counts five times against plants plus dirt; with 100 such tiles,
            // 20 fires reach 1 and end the game.
            float fireProgress = (float)(numPlantFires * 5) / (numPlant + numDirts);

            Debug.Log("percentage " + fireProgress.ToString());
            if (fireProgress >= 1f) {
                playerController.GameOver();
                stillPlaying = false;
            } else if (fireProgress <= 0f && Time.time > 10f) {
                playerController.GameWin();
                stillPlaying = false;
            }
           

            fireProgressImage.transform.localScale = new Vector3(fireProgress, 1, 1);
            yield return new WaitForSeconds(1f);
        }
    }

    void UpdateUI()
    {
        timeUI.text = "TIME: " + timer.ToString();
        pointsUI.text = "POINTS: " + points.ToString();
        pPerSecUI.text = "MULTIPLIER: " + pPerSec.ToString();

    }

    public int GetTime()
    {
        return timer;
    }

    public int GetPoints()
    {
        return points;
    }

    /// <summary>
    /// Any string other than Water or Planter shows the normal icon.
    /// </summary>
    public void setResourceIcon(string playerState)
    {
        if (playerState == "Water")
        {
            normalIcon.SetActive(false);
            planterIcon.SetActive(false);
            waterIcon.SetActive(true);
        }
        else if (playerState == "Planter")
        {
            normalIcon.SetActive(false);
            planterIcon.SetActive(true);
            waterIcon.SetActive(false);
        } else
        {
            normalIcon.SetActive(true);
            planterIcon.SetActive(false);
            waterIcon.SetActive(false);
        }

    }
}
