using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The project's access to the loaded scenes.
/// </summary>
public class SceneManager
{
    public static readonly SceneManager instance = new SceneManager();

    public Scene GetActiveScene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

    /// <summary>
    /// Every active object of all loaded scenes.
    /// </summary>
    public GameObject[] GetActiveObjectFromAllScenes()
    {
        return Object.FindObjectsOfType<GameObject>();
    }
}
