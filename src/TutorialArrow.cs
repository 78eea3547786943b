/*
 * Shows or hides the arrow by toggling its own object.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    public void Activate() => gameObject.SetActive(true);

    public void Deactivate() => gameObject.SetActive(false);
}
