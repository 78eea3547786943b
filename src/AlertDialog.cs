using UnityEngine;

/// <summary>
/// Shows its object's name as an alert.
/// </summary>
public class AlertDialog : MonoBehaviour
{
    private void Start()
    {
        Debug.Log(gameObject.name);
    }
}
