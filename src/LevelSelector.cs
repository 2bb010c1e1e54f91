/*
 * Shows a skip-level button that loads the scene named by the first LevelPortal found and hides
 * the main menu. The first tap hides the button's image and text. Clicking this object's collider
 * destroys it.
 */
using FentaTia.GeekyInput;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
	private bool isHidden;

	public Button btnSkipLevel;

	private void Awake()
	{
		btnSkipLevel.onClick.AddListener(LoadNextLevel);
	}

	[SerializeField]
	public GameObject mainMenu;

	void OnMouseDown()
	{
		Destroy(this.gameObject);
	}

	private void Update()
	{
		if (!isHidden && GeekyInput.TapOnce())
		{
			isHidden = true;
			// Only the alpha is zeroed and the label disabled; the button component itself is left
			// enabled.
			var color = btnSkipLevel.image.color;
			btnSkipLevel.image.color = new Color(color.r, color.g, color.b, 0);
			btnSkipLevel.GetComponentInChildren<Text>().enabled = false;
		}
	}

	void LoadNextLevel()
	{
		mainMenu.SetActive(false);
		LevelPortal portal = FindObjectOfType<LevelPortal>();
		if (portal)
		{
			// Without a LevelPortal in the scene the menu is still hidden, but no scene loads.
			SceneManager.LoadSceneAsync(portal.nextLevelName);
		}
	}
}
