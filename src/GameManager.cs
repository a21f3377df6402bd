/*
 * Runs the round: a 60-second countdown that starts once HighScore.startGame is true, the current
 * armour piece, and the switch to the next piece. Other scripts report progress by setting
 * currentArmourUnbroken, currentArmourPolished and currentBoltsRemaining, then calling
 * CheckCurrentArmour. When all three are met, the piece is counted, 12 seconds are added, and
 * WaitThenChooseNew throws the piece away and builds a new one. When time runs out, HighScore
 * saves and shows the score a single time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public float GameTimeRemaining = 60;
    public Player player;
    public SpawnArmour armourSpawner;
    public HighScore highScore;
    public RotateObject objectRotator;
    public GenerateBrokenArmour brokenArmour;
    public int currentBoltsRemaining;
    public bool currentArmourUnbroken;
    public bool currentArmourPolished;
    public ParticleSystem shimmerParticles;
    public bool canProgress;
    public int armoursFixed;
    public int currentChoice;
    public int previousChoice;
    public GameObject[] brokenArmourPrefabs;
    public GameObject currentArmour;
    public Transform brokenArmourHolder;
    public Animation armourHolderAnimation;
    bool chosingNewArmour;
    bool gameHasEnded;

    public CanvasGroup blackScreen;

   

    public AudioSource boltIsIn_src;
    public AudioSource win_src;
    public AudioSource throwawayarmour_src;
    public AudioSource newarmour_src;


    void Start()
    {
        GameTimeRemaining = 60;

        InitialiseArmour();

        blackScreen.alpha = 1;
        Invoke("DoFade", 1f);
    }

    void DoFade()
    {
        StartCoroutine("FadeFromBlack");
    }

    IEnumerator FadeFromBlack()
    {
        float time = 1;
        // Alpha drops by 0.5 per second, so the fade takes two seconds. Alpha is set to 0 at the
        // end because the last step can go below zero.
        while (time > 0)
        {
            time -= 0.5f * Time.deltaTime;
            blackScreen.alpha = time;
            yield return null;
        }

        blackScreen.alpha = 0;
    }

    void InitialiseArmour()
    {
        previousChoice = currentChoice;
        // The index just used is excluded, so the same piece never appears twice in a row.
        currentChoice = RandomWithExclusion(0, brokenArmourPrefabs.Length, previousChoice);
        currentArmour = Instantiate(brokenArmourPrefabs[currentChoice], brokenArmourHolder.position, brokenArmourPrefabs[currentChoice].transform.rotation, brokenArmourHolder);
        // The piece sits at the holder as its child, and its local rotation is forced to (-90, 0,
        // 0) whatever the prefab's own rotation is.
        currentArmour.transform.localEulerAngles = new Vector3(-90f, 0, 0);
    }

    public void CheckCurrentArmour()
    {
        // canProgress blocks a second count while the switch runs, since PolishArmour calls this
        // every frame the cloth stays on a finished piece.
        if (currentArmourUnbroken == true && currentArmourPolished == true && currentBoltsRemaining == 0 && !canProgress)
        {
            armoursFixed++;
            canProgress = true;
            
            print("win, make new armour");
            StartCoroutine("WaitThenChooseNew");


        }
    }

    IEnumerator WaitThenChooseNew()
    {
        win_src.Play();
        armourHolderAnimation.CrossFade("armourholder_win");
        GameTimeRemaining += 12;
        yield return new WaitForSeconds(1.4f);

        
        // While this is true, Update clears both progress flags and zeroes the rotator every
        // frame, so no check can pass during the switch.
        chosingNewArmour = true;
        armourHolderAnimation.CrossFade("armourholder_throwaway");
        yield return new WaitForSeconds(0.25f);

        throwawayarmour_src.Play();
        // Spawn reads currentChoice before InitialiseArmour replaces it, so the thrown body
        // matches the piece being discarded.
        armourSpawner.Spawn();
        yield return new WaitForSeconds(0.75f);

        Destroy(currentArmour);

        armourHolderAnimation.Sample();
        armourHolderAnimation.CrossFade("armourholder_fetchnew", 0f);

        // The new piece is created after the old one's Destroy. The 0.1-second wait lets that
        // Destroy finish before SetCurrentArmour searches for a mesh under the holder.
        InitialiseArmour();
        yield return new WaitForSeconds(0.1f);

        armourHolderAnimation.CrossFade("armourholder_idle");
        brokenArmour.SetCurrentArmour();
        chosingNewArmour = false;
        // canProgress is cleared last, which re-enables the win check for the new piece.
        canProgress = false;
        yield return new WaitForSeconds(0.08f);
        player.cloth_src.pitch = 0.95f;
        newarmour_src.Play();
    }

    void Update()
    {
        if (highScore.startGame)
        {
            if (GameTimeRemaining > 0)
            {
                GameTimeRemaining -= 1 * Time.deltaTime;
                gameHasEnded = false;
            }
            else
            {
                // gameHasEnded makes SetScore and DisplayScore run once, not on every frame after
                // the timer reaches zero.
                if (!gameHasEnded)
                {
                    gameHasEnded = true;
                    highScore.SetScore();
                    highScore.DisplayScore();
                }
            }
        }
       

        if (chosingNewArmour)
        {
            currentArmourUnbroken = false;
            currentArmourPolished = false;
            objectRotator.SetRotationsToZero();
        }

        // The shimmer shows only while all three conditions hold. The block above clears them
        // during the switch.
        if (currentArmourUnbroken == true && currentArmourPolished == true && currentBoltsRemaining == 0)
        {
            var emissionModule = shimmerParticles.emission;
            emissionModule.enabled = true;
        }
        else
        {
            var emissionModule = shimmerParticles.emission;
            emissionModule.enabled = false;
        }
    }
    int RandomWithExclusion(int min, int max, int exclusion)
    {
        // Draws from one fewer value than the range, then shifts values at or above the excluded
        // one up by one. Example: with 4 prefabs and exclusion 2, rand is 0, 1 or 2, giving 0, 1
        // or 3.
        int rand = Random.Range(min, max - 1);
        if (rand < exclusion)
            return rand;
        else
            return rand + 1;
    }
}
