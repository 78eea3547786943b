using System.Collections.Generic;
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
    [SerializeField] private bool _changeOnStart;
    [SerializeField] private MeshRenderer _renderer;
    /// <summary>
    /// Pool of looks applied to _renderer; _changeOnStart decides whether a pick happens at Start.
    /// </summary>
    [SerializeField] private List<Material> _materials;

    private void Start() {
    }

    public void ChangeMaterial() {
    }

    public void SetMaterial(Material material) {
    }

    /// <summary>
    /// Callers currently get null and must handle it.
    /// </summary>
    public Material GetCurrentMaterial() {
        return null;
    }
}
