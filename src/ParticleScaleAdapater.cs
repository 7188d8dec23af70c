/*
 * Multiplies the particle start size by this object's world x scale once, at Start; later scale
 * changes are not followed.
 */
using UnityEngine;

public class ParticleScaleAdapater : MonoBehaviour
{
    private ParticleSystem system;

    void Start()
    {
        system = GetComponent<ParticleSystem>();
        if (system)
        {
            var main = system.main;
            main.startSizeMultiplier *= transform.lossyScale.x;
        }
    }
}
