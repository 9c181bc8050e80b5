/*
 * Button handlers: startGame loads the scene SampleScene, and stopGame quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class logicScipt : MonoBehaviour
{
    public void startGame()
    {
        SceneManager.LoadScene("SampleScene");
    }

    public void stopGame()
    {
        Application.Quit();
    }
}
