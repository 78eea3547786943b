/*
 * Turns on one randomly picked object from the array on Awake; an empty array throws.
 */
using UnityEngine;

public class RandomObject : MonoBehaviour
{
    [SerializeField] private GameObject[] skinnedMeshRenderer;
    private void Awake()
    {
        int randomIndex = Random.Range(0, skinnedMeshRenderer.Length);
        
        skinnedMeshRenderer[randomIndex].SetActive(true);
    }
}
