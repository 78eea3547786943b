using UnityEngine;

/// <summary>
/// Loads the level after the active one, and the first again after the last.
/// </summary>
public class SceneChanger : MonoBehaviour
{
    public static SceneChanger Current;

    [SerializeField] private string[] _scenes;

    private void Awake()
    {
        Current = this;
    }

    public void LoadNextScene()
    {
        var index = System.Array.IndexOf(_scenes, SceneManager.instance.GetActiveScene().name);
        UnityEngine.SceneManagement.SceneManager.LoadScene(_scenes[(index + 1) % _scenes.Length]);
    }
}
