/*
 * Boots the game. It keeps one loader alive across scenes and creates any missing manager prefabs
 * in a fixed order. It then waits for localization and game data to report ready and loads the
 * main scene. Localization is awaited before the other managers are created, so they can use it
 * from their own startup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EntryLoader : MonoBehaviour
{
    public static EntryLoader instance;
    public GameObject localizationManager;
    public GameObject canvasManager;
    public GameObject gameData;
    public GameObject soundManager;
    public GameObject gameCamera;
    public GameObject adManager;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs as a coroutine. Each manager is instantiated only while its static instance is still
    /// null, so a manager that already exists is reused rather than duplicated.
    /// </summary>
    IEnumerator Start()
    {
        Application.targetFrameRate = 60; //60 프레임 고정

        if (LocalizationManager.instance == null)
        {
            Instantiate(localizationManager);
        }
        yield return new WaitUntil(() => LocalizationManager.instance.IsReady);

        if (CanvasManager.instance == null)
        {
            Instantiate(canvasManager);
        }

        if (SoundManager.instance == null)
        {
            Instantiate(soundManager);
        }

        if (GameCamera.instance == null)
        {
            Instantiate(gameCamera);
        }

        if (GameData.instance == null)
        {
            Instantiate(gameData);
        }

        if (ADManager.instance == null)
        {
            Instantiate(adManager);
        }

        // GameData starts loading in its own Awake, so this wait covers its whole file sequence;
        // if that never completes, the main scene is never loaded.
        yield return new WaitUntil(() => GameData.instance.IsReady);

        SceneManager.LoadScene((int)SceneNumber.MAIN);
    }
}
