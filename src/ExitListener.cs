/*
 * Escape quits the application on the Start scene; in any other scene it force-ends the game,
 * which returns to Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitListener : MonoBehaviour
{
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name == "Start")
            {
                Application.Quit();
            }
            else
            {
                GameManager.Instance.GameEnd(true);
            }
        }
    }
}
