/*
 * Connects the in-game canvas buttons to GameManager actions: restarting after a win, confirming a
 * return to the first level behind a loader transition, opening the store and share pages, and
 * starting or restoring the no-ads purchase. The remove-ads panel is driven through
 * IsRemoveAdsVisible, which pauses the game whenever the panel is shown. OnEnable refreshes the
 * score text and gives the canvas a camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameCanvasController : MonoBehaviour
{
    public Canvas canvas;
    public Text UIScore;
    public Button btnPause, btnUnpause, btnMenuPause, btnWinRestart, btnWinShare, btnWinRate;
    public Toggle togSound, togSoundPause;
    public Text txtPauseScore, txtPauseDeaths, txtWinScore, txtWinDeaths;
    public ProgressBar bossHP;
    public GameObject goPause, goWin, goRemoveAds;
    public MainMenuController mainMenuController;
    public Animator animatorTxtScore;

    [Space]
    public GameObject goPauseConfirm;
    public Button btnPauseConfirmYes;
    public Button btnPauseConfirmNo;
    public Button btnPauseConfirmClose;

    public bool IsRemoveAdsVisible
    {
        get
        {
            return goRemoveAds.activeSelf;
        }
        // Showing the panel sets IsPaused; hiding it leaves IsPaused as it was.
        set
        {
            if (value) { GameManager.Instance.IsPaused = true; }
            goRemoveAds.SetActive(value);
        }
    }

    void Awake()
    {
        btnWinRestart.onClick.AddListener(() => { GameManager.Instance.RestartGame(); goWin.SetActive(false); });
        mainMenuController.btnRestorePurchase.onClick.AddListener(GameManager.Instance.store.RestorePurchases);
        btnPauseConfirmNo.onClick.AddListener(() => { goPauseConfirm.SetActive(false); });
        btnPauseConfirmClose.onClick.AddListener(() => { goPauseConfirm.SetActive(false); });
        // The scene load starts first; score, deaths and the score text are reset only inside the
        // callback passed to the loader's Close, which then reopens the loader and restarts the
        // game.
        btnPauseConfirmYes.onClick.AddListener(() =>
        {
            goPauseConfirm.SetActive(false);
            GameManager.LastActiveLevel = string.Empty;
            SceneManager.LoadSceneAsync("W1Level1");
            GameManager.Instance.loader.Close(() =>
            {
                GameManager.PlayerScore = 0;
                GameManager.PlayerDeaths = 0;
                UIScore.text = "0";
                GameManager.Instance.loader.Open();
                GameManager.Instance.RestartGame();
            });
        });

        // Goes through the property so the panel starts hidden; passing false never touches the
        // pause flag.
        IsRemoveAdsVisible = false;
        string id_noAds = "noads";
        string storeLink = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
        btnWinRate.onClick.AddListener(() =>
        {
            Application.OpenURL(storeLink);
        });
        mainMenuController.btnNoAds.onClick.AddListener(() =>
        {
            GameManager.Instance.store.InitiatePurchase(id_noAds);
        });
        btnWinShare.onClick.AddListener(() =>
        {
            // The store address is escaped with Uri.EscapeUriString and appended as the share
            // page's query value.
            string url = "https://www.facebook.com/sharer/sharer.php?u=" +
                  Uri.EscapeUriString(storeLink);

            Application.OpenURL(url);
        });
    }

    void OnEnable()
    {
        // The text is only overwritten for a started game with a positive score, so with a score
        // of 0 the previous text stays.
        if (GameManager.Instance.IsGameStarted && GameManager.PlayerScore > 0)
        {
            UIScore.text = GameManager.PlayerScore.ToString();
        }

        // An assigned worldCamera is kept; Camera.main is only a fallback.
        if (canvas.worldCamera == null) canvas.worldCamera = Camera.main;
    }

    public void HideNoAds()
    {
        IsRemoveAdsVisible = false;
    }
}
