/*
 * Shows the saved best score in the menu, reading 0 when none has been stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHighscore : MonoBehaviour
{

    public Text highScore;
    public int number;


    void Start()
    {
        highScore.text = PlayerPrefs.GetInt("HighScore").ToString();
    }
}
