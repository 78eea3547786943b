/*
 * Unity component whose Start hook runs on scene start and does nothing.
 */
using UnityEngine;

public class BootController : MonoBehaviour
{
    private void Start()
    {
    }
}
