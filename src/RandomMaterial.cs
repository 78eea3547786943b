/*
 * Sets a renderer's material, picking one at random from a list when asked or at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
    [SerializeField] private bool _changeOnStart;
    [SerializeField] private MeshRenderer _renderer;
    [SerializeField] private List<Material> _materials;

    private void Start() {
        if (_changeOnStart)
            ChangeMaterial();
    }

    public void ChangeMaterial() {
        // Integer Random.Range excludes its maximum, so indices run 0 to Count-1; an empty list
        // throws.
        SetMaterial(_materials[Random.Range(0, _materials.Count)]);
    }

    public void SetMaterial(Material material) {
        _renderer.material = material;
    }

    public Material GetCurrentMaterial() {
        return _renderer.material;
    }
}
