/*
 * Owns the score UI and the best score stored in PlayerPrefs under "HighScore". Start shows the
 * saved best and sets startGame after two seconds, which lets GameManager's timer run. GameManager
 * calls SetScore and then DisplayScore once when time runs out. DisplayScore sets gameEnded, which
 * stops Player input, and allowRestart, which lets R reload scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HighScore : MonoBehaviour
{
    public GameManager gameManager;
    public Text score;
    public Text highScore;
    public Text timerText;
    public Text timer;
    public int number;
    public CanvasGroup scoreScreen;
    public bool allowRestart;
    public bool startGame;
    public bool gameEnded;

    void Start()
    {
        scoreScreen.alpha = 0;
        highScore.text = PlayerPrefs.GetInt("HighScore", 0).ToString();

        timerText.text = "";

        Invoke("StartTheGame", 2f);
    }

    void StartTheGame()
    {
        startGame = true;
    }

   public void SetScore()
    {
        number = gameManager.armoursFixed;
        score.text = number.ToString();

        // The score is saved only when it is strictly greater, so a tie leaves the stored value
        // unchanged.
        if(number > PlayerPrefs.GetInt("HighScore", 0))
        {
            PlayerPrefs.SetInt("HighScore", number);
            highScore.text = number.ToString();

        }
    }

    

    public void DisplayScore()
    {
        number = gameManager.armoursFixed;
        score.text = number.ToString();
        scoreScreen.alpha = 1;

        PlayerPrefs.GetInt("HighScore", number).ToString();

        allowRestart = true;
        gameEnded = true;


        
    }

    void Update()
    {
        if (startGame)
        {
            timerText.text = "Timer";
            // F0 rounds to whole seconds, so 12.4 shows as 12.
            timer.text = gameManager.GameTimeRemaining.ToString("F0");
            

        }
         
        if (allowRestart)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                SceneManager.LoadScene(1);
            }
        }

        // P clears every PlayerPrefs key, including the saved best, at any time in this scene.
        if (Input.GetKeyDown(KeyCode.P))
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
