/*
 * Loads a scene by build index in the background, showing a loading screen whose slider and
 * percentage text follow the load. LoadLevel only starts the coroutine, and doOnce lets just the
 * first request load; later calls do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour {

    public GameObject loadingScreen;
    public Slider slider;
    public Text progressText;

    AsyncOperation async;

    bool doOnce = false;

    public static LevelLoader instance;
    //Escena cargando escena por ID
    public void LoadLevel(int sceneIndex) {
        StartCoroutine(LoadAsync(sceneIndex));
    }

    //Carga de la escena de forma Async
    IEnumerator LoadAsync(int sceneIndex) {
        if (!doOnce) {
            doOnce = true;

            async = SceneManager.LoadSceneAsync(sceneIndex);
            loadingScreen.SetActive(true);

            while (!async.isDone) {
                // Dividing by 0.9 stretches the reported progress to a full bar, for example 0.45
                // becomes 0.5 ("50%") and 0.9 becomes 1 ("100%").
                float progress = Mathf.Clamp01(async.progress / .9f);

                slider.value = progress;
                progressText.text = (int)(progress * 100f) + "%";

                // Waits one frame before updating the bar again.
                yield return null;
            }
        }
    }
}
