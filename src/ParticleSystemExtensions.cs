/*
 * Destroys the particle object once one start lifetime, in seconds, has passed since Start, unless
 * destroyAfterPlayback is cleared.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemExtensions : MonoBehaviour
{
    [SerializeField]
    private bool destroyAfterPlayback = true;

	void Start ()
    {
        if (destroyAfterPlayback)
            Destroy(gameObject, GetComponent<ParticleSystem>().startLifetime);
	}
}
