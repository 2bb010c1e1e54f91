/*
 * Destroys its object when the active scene changes to one whose two-character world prefix
 * differs, for example W1 to W2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingleWorldObject : MonoBehaviour
{
    string currentWorld;

    void Awake()
    {
        currentWorld = SceneManager.GetActiveScene().name.Substring(0, 2);
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    void OnSceneChanged(Scene sceneOld, Scene sceneNew)
    {
        // The checks on this and gameObject skip a component that has already been destroyed.
        if (!sceneNew.name.Substring(0, 2).Equals(currentWorld) && this && gameObject)
            Destroy(gameObject);
    }
}
