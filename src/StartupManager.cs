/*
 * Waits one frame at a time until LocalizationManager reports its text loaded, then loads the
 * MenuScreen scene, so menu text can be looked up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour {

    IEnumerator Start()
    {
        while (!LocalizationManager.instance.GetIsReady())
        {
            yield return null;
        }

        SceneManager.LoadScene("MenuScreen");
    }

}
