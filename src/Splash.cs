/*
 * Loads the main menu scene when LoadNextScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

    public void LoadNextScene()
    {
        SceneManager.LoadScene((int)Scenes.MainMenu);
    }

}
