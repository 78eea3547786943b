/*
 * Each change of the toggle creates a new GameObject whose name includes the toggle's new value,
 * and attaches an AlertDialog to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OldUIController : MonoBehaviour
{
    [SerializeField]
    private Toggle _vibrationToggle;

    private void Start()
    {
        _vibrationToggle.onValueChanged.AddListener(b =>
        {
            new GameObject("vibation reverce " + b)
                .AddComponent<AlertDialog>();
        });
    }
}
