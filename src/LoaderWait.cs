using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The loader scene's wait window. It starts the asset bundles download and shows its progress,
/// then shows the progress of the game scene's loading.
/// </summary>
public class LoaderWait : MonoBehaviour
{
    [SerializeField] ProgressBar progressBar;
    [SerializeField] TextMeshProUGUI progressLabel;

    // Unity holds a scene load at 0.9 until its activation is allowed.
    const float SCENE_LOADED_PROGRESS = 0.9f;

    Coroutine showCoroutine;
    bool bundlesLoadStarted;

    /// <summary>
    /// Starts the bundles download on AssetBundleLoader (once) and shows its progress until the
    /// bundles are loaded.
    /// </summary>
    public void StartShowBundlesLoad()
    {
        gameObject.SetActive(true);
        AssetBundleLoader loader = AssetBundleLoader.instance;
        if (!bundlesLoadStarted && !loader.IsBundlesLoaded)
        {
            bundlesLoadStarted = true;
            // Run on the loader itself, so that its restart after a pause stops this run.
            loader.StartCoroutine(loader.Initialize());
        }
        ShowWith(ShowBundlesLoad(loader));
    }

    /// <summary>
    /// Shows the progress of a scene that loads until it is done.
    /// </summary>
    public void StartShowProgress(AsyncOperation ao)
    {
        gameObject.SetActive(true);
        ShowWith(ShowSceneLoad(ao));
    }

    void ShowWith(IEnumerator show)
    {
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
        }
        showCoroutine = StartCoroutine(show);
    }

    IEnumerator ShowBundlesLoad(AssetBundleLoader loader)
    {
        while (!loader.IsBundlesLoaded)
        {
            SetProgress(loader.DownloadProgress, loader.DownloadProgressString());
            yield return null;
        }
        SetProgress(1f, loader.DownloadProgressString());
    }

    IEnumerator ShowSceneLoad(AsyncOperation ao)
    {
        while (!ao.isDone)
        {
            float progress = Mathf.Clamp01(ao.progress / SCENE_LOADED_PROGRESS);
            SetProgress(progress, (int)(progress * 100) + "%");
            yield return null;
        }
        SetProgress(1f, "100%");
    }

    void SetProgress(float progress, string text)
    {
        if (progressBar != null)
        {
            progressBar.SetProgress(progress);
        }
        if (progressLabel != null)
        {
            progressLabel.text = text;
        }
    }
}
