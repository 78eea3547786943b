/*
 * Starts a cooldown on the assigned customer when the scene starts, passing 100 and true.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class TutorialMapIniter : MonoBehaviour
{
    [FormerlySerializedAs("_client")]
    [SerializeField] private Customer _customer;

    private void Start()
    {
        _customer.StartCooldown(100, true);
    }
}
