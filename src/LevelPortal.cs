/*
 * When the player enters this trigger, the character is made unkillable, the screen fades and the
 * named scene loads once, and ads may be flagged when the player enters a new world.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelPortal : MonoBehaviour
{
    public string nextLevelName;

    bool isLoadingNextLevel;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag != "Player")
            return;

        FindObjectOfType<MikaController>().IsKillable = false;

        LoadNextLevel();
    }

    void LoadNextLevel()
    {
        if (isLoadingNextLevel)
            return;

        isLoadingNextLevel = true;
        Fader.Fade(true, () => SceneManager.LoadSceneAsync(nextLevelName));

        // Worlds are the first two characters of scene names, so going from "W1Level5" to
        // "W2Level1" sets showAds unless ads are disabled.
        string currentWorld = SceneManager.GetActiveScene().name.Substring(0, 2);
        string worldToLoad = nextLevelName.Substring(0, 2);
        if (worldToLoad != "W1" && nextLevelName.Contains("Level1") &&
           !Store.IsAdsDisabled &&
            currentWorld != worldToLoad &&
            nextLevelName != "W1Level1")
        {
            GameManager.Instance.showAds = true;
        }
    }
}
