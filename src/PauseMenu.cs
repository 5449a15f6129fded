/*
 * Runs the pause state for a first-person scene. Escape or a UI button calls Pause, which shows
 * the menu, sets the time scale to zero, frees the cursor and disables the FPSController. Resume
 * reverses each of these steps and re-locks the cursor over the next frames. Every label is filled
 * from LanguageManager and ShadowToggle through RefreshTexts, which runs at start, on pause and
 * after a language or shadow change. Tour UI visibility follows the pause state, and Escape is
 * ignored while the tour end panel is shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the first PauseMenu to wake, and later copies leave it unchanged; ShadowToggle calls
    /// through it to refresh the shadow label.
    /// </summary>
    public static PauseMenu Instance;

    public GameObject pauseMenuUI;
    public FPSController fpsController;
    public Button switchModelButton;
    public TextMeshProUGUI pauseTitleText;
    public TextMeshProUGUI continueButtonText;
    public TextMeshProUGUI switchModelButtonText;
    public TextMeshProUGUI languageButtonText;
    public TextMeshProUGUI exitButtonText;
    public TextMeshProUGUI shadowButtonText;

    [Header("Mobile")]
    public GameObject pauseButton;
    public TextMeshProUGUI pauseButtonText;
    public TextMeshProUGUI interactButtonText;

    [Header("UI")]
    public GameObject crosshair;

    /// <summary>
    /// True from Pause until Resume; Update reads it to decide which one Escape calls.
    /// </summary>
    private bool _isPaused = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Count of coming frames in which Update forces the cursor locked and hidden; Resume sets it
    /// to 10.
    /// </summary>
    private int _lockCursorFrames = 0;
    void Start()
    {
        if (pauseMenuUI != null)
        {
            pauseMenuUI.SetActive(false);
        }
        if (crosshair != null)
        {
            crosshair.SetActive(true);
        }
        RefreshTexts();
    }

    void Update()
    {
        // Runs before the end-panel check, so a countdown started by Resume keeps going, one frame
        // at a time from 10 down to 0, even when Escape is being ignored.
        if (_lockCursorFrames > 0)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            _lockCursorFrames--;
        }

        // While the tour end panel is active, Escape neither pauses nor resumes.
        if (TourManager.Instance != null && TourManager.Instance.IsEndPanelActive)
        {
            return;
        }
        if (Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame)
        {
            if (_isPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    /// <summary>
    /// Labels left unassigned are skipped. The shadow label shows shadowsOn or shadowsOff according
    /// to ShadowToggle.Instance.ShadowsEnabled at the time of the call.
    /// </summary>
    public void RefreshTexts()
    {
        if (pauseTitleText != null)
            pauseTitleText.text = LanguageManager.Instance.pauseTitle;

        if (continueButtonText != null)
            continueButtonText.text = LanguageManager.Instance.continueText;

        if (switchModelButtonText != null)
            switchModelButtonText.text = LanguageManager.Instance.switchModel;

        if (languageButtonText != null)
            languageButtonText.text = LanguageManager.Instance.languageButton;

        if (exitButtonText != null)
            exitButtonText.text = LanguageManager.Instance.exitText;

        if (shadowButtonText != null)
            shadowButtonText.text = ShadowToggle.Instance.ShadowsEnabled ?
                LanguageManager.Instance.shadowsOn : LanguageManager.Instance.shadowsOff;

        if (mainMenuButtonText != null)
            mainMenuButtonText.text = LanguageManager.Instance.mainMenu;

        if (pauseButtonText != null)
            pauseButtonText.text = LanguageManager.Instance.pauseButton;

        if (interactButtonText != null)
            interactButtonText.text = LanguageManager.Instance.interactButton;
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        // A time scale of 1 restarts scaled time, so WaitForSeconds coroutines such as Sack's pour
        // timing carry on from where they stopped.
        Time.timeScale = 1f;
        fpsController.enabled = true;
        _isPaused = false;
        _lockCursorFrames = 10;
        if (crosshair != null)
        {
            crosshair.SetActive(true);
        }
        if (TourManager.Instance != null) TourManager.Instance.SetTourUIVisible(true);
    }

    public void Pause()
    {
        pauseMenuUI.SetActive(true);
        // A time scale of zero stops Time.deltaTime motion and scaled waits, but Update still
        // runs, so Escape can still resume.
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        fpsController.enabled = false;
        _isPaused = true;
        // The labels are refreshed on every pause, so the menu shows the current language and
        // shadow state.
        RefreshTexts();
        if (crosshair != null)
        {
            crosshair.SetActive(false);
        }
        if (TourManager.Instance != null) TourManager.Instance.SetTourUIVisible(false);
    }

    /// <summary>
    /// Only the button's interactable flag changes. If no button is assigned, the call does
    /// nothing.
    /// </summary>
    public void SetSwitchButtonAllowed(bool allowed)
    {
        if (switchModelButton != null)
        {
            switchModelButton.interactable = allowed;
        }
    }

    public TextMeshProUGUI mainMenuButtonText;

    public void SwitchModel()
    {
        ModelManager.Instance.ToggleModel();
    }

    public void ToggleLanguage()
    {
        // The language is switched before the refresh, so the labels and tour texts read the new
        // strings.
        LanguageManager.Instance.ToggleLanguage();
        RefreshTexts();
        if (TourManager.Instance != null)
        {
            TourManager.Instance.RefreshTourTexts();
            TourManager.Instance.RefreshEndPanel();
        }
    }

    public void GoToMainMenu()
    {
        // Time.timeScale is static and keeps its value across scene loads. Without this reset,
        // scene 0 would start frozen when loaded from the pause menu.
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
