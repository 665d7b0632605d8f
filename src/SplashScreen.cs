/*
 * Loads the MainMenu scene in the background with activation held back, waits until loading passes
 * 85 percent, then after a further 1.5 seconds lets the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    private AsyncOperation loadMenu;

    private void Start()
    {
        Time.timeScale = 1f;
        StartCoroutine(LoadNewScene());
    }

    void Update ()
    {
    }

    IEnumerator LoadNewScene()
    {

        loadMenu = SceneManager.LoadSceneAsync("MainMenu");
        loadMenu.allowSceneActivation = false;

        // Progress stops at 0.9 while activation is disallowed, so waiting for 1.0 would never
        // end.
        while (loadMenu.progress < 0.85f)
        {
            yield return null;
        }

        //Wait until we are done loading the scene
        if (loadMenu.progress > 0.85f)
        {

            yield return new WaitForSeconds(1.5f);
            Debug.Log("almost loaded");
            loadMenu.allowSceneActivation = true;
        }
    }
    

    
}
