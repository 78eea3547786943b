/*
 * Exposes the last awakened instance and its sign particle system statically.
 */
using UnityEngine;

public class PoolsHolder : MonoBehaviour
{
    public static PoolsHolder instance;

    public ParticleSystem signParticle;

    private void Awake()
    {
        instance = this;
    }
}
