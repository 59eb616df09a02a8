/*
 * Singleton that spawns copies of a fire particle system at given positions. Each copy is
 * destroyed after its start lifetime.
 */
using UnityEngine;

public class SpecialEffectsScript : MonoBehaviour
{
    public static SpecialEffectsScript Instance;

    public ParticleSystem fireEffect;

    // Singleton
    private void Awake()
    {
        // A second instance logs an error but still replaces Instance, so the latest Awake wins.
        if (Instance != null)
        {
            Debug.LogError("Multiple instances of SpecialEffectsHelper!");
        }
        Instance = this;
        // The sorting layer and order set here carry over to every clone, because Instantiate
        // copies the object with its renderer.
        fireEffect.GetComponent<Renderer>().sortingLayerName = "Galaxy";
        fireEffect.GetComponent<Renderer>().sortingOrder = -50;
    }

    public void Explosion(Vector3 position)
    {
        instantiate(fireEffect, position);
    }

    private ParticleSystem instantiate(ParticleSystem prefab, Vector3 position)
    {
        ParticleSystem newParticleSystem = Instantiate(
          prefab,
          position,
          Quaternion.identity
        ) as ParticleSystem;

        // Make sure it will be destroyed
        Destroy(
          newParticleSystem.gameObject,
          newParticleSystem.startLifetime
        );

        return newParticleSystem;
    }
}
