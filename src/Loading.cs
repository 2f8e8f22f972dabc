/*
 * Frees memory and unused assets, then loads the scene named in PlayerDB asynchronously and shows
 * the load's progress on a slider each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading:MonoBehaviour
{
    public UISlider sceneProgress;
    AsyncOperation async;
    void Start()
    {
        StartCoroutine("LoadScene");
    }

    IEnumerator LoadScene()
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // async is assigned before the first yield, so it is already set when Update first runs.
        async = SceneManager.LoadSceneAsync(PlayerDB.Ins.LoadLevelName);
        yield return async;
    }

    void Update()
    {
        sceneProgress.value = async.progress;
    }

    void OnDestroy()
    {
    }
}
