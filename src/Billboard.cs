/*
 * Turns the object after Update, either along the camera's own forward or along the line from the
 * camera to the object, optionally keeping it upright.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera targetCamera;
    [SerializeField] bool _ignoreY;
    [SerializeField] bool _revertForward;

    private void Awake()
    {
        targetCamera = Camera.main;
    }
    private void LateUpdate()
    {
        var direction = _revertForward
            ? targetCamera.transform.forward
            : (transform.position - targetCamera.transform.position);
        
        direction.y = _ignoreY ? 0 : direction.y;
        
        transform.rotation = Quaternion.LookRotation(direction);
    }
}
