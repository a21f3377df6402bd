/*
 * Escape quits from the menu scene and returns to scene 0 from any other scene, while the public
 * StartGame loads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Button : MonoBehaviour
{
    public bool isMenu;

    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }

    private void Update()
    {
        if (isMenu)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(0);
            }
        }
    }
}
