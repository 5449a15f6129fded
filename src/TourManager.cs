using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Guided milling tour, started from the main menu through "startTour": places the player at each
/// step, holds the next step until the step's task is done, and ends on a panel.
/// </summary>
public class TourManager : MonoBehaviour
{
    public static TourManager Instance;

    public enum StepTask { None, OpenContraption, PourGrain }

    [System.Serializable]
    public class TourStep
    {
        // The player is placed here, facing its way.
        public Transform point;
        public StepTask task;
    }

    public List<TourStep> steps;
    public Contraption contraption;
    public FPSController player;

    [Header("Tour UI")]
    public GameObject tourUI;
    public TextMeshProUGUI hintText;
    public TextMeshProUGUI taskText;
    public TextMeshProUGUI backButtonText;
    public TextMeshProUGUI continueButtonText;

    [Header("End Panel")]
    public GameObject endPanel;
    public TextMeshProUGUI endTitleText;
    public TextMeshProUGUI mainMenuButtonText;
    public TextMeshProUGUI freeRoamButtonText;

    private bool _isTourActive;
    private int _stepIndex;
    private bool _grainPoured;

    public bool IsTourActive => _isTourActive;
    public bool IsEndPanelActive => endPanel.activeSelf;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    void Start()
    {
        tourUI.SetActive(false);
        endPanel.SetActive(false);
        // Every start path of the main menu writes "startTour", so it never carries over from an
        // earlier visit.
        if (PlayerPrefs.GetInt("startTour", 0) != 1)
            return;

        _isTourActive = true;
        // Walking is locked for the whole tour; looking still works.
        player.movementEnabled = false;
        ModelManager.Instance.SetSwitchAllowed(false);
        tourUI.SetActive(true);
        ShowStep(0);
    }

    void Update()
    {
        // Arrows do nothing while paused or once the end panel is up.
        if (!_isTourActive || IsEndPanelActive || Time.timeScale == 0)
            return;

        if (Keyboard.current != null && Keyboard.current.rightArrowKey.wasPressedThisFrame)
            NextStep();
        else if (Keyboard.current != null && Keyboard.current.leftArrowKey.wasPressedThisFrame)
            PreviousStep();
        // The water supply can be opened or closed at any time, so the task line follows it.
        RefreshTourTexts();
    }

    private bool StepDone
    {
        get
        {
            switch (steps[_stepIndex].task)
            {
                case StepTask.OpenContraption: return contraption.IsOpen;
                case StepTask.PourGrain: return _grainPoured;
                default: return true;
            }
        }
    }

    public void NextStep()
    {
        if (!StepDone)
            return;
        if (_stepIndex + 1 < steps.Count)
            ShowStep(_stepIndex + 1);
        else
            ShowEndPanel();
    }

    public void PreviousStep()
    {
        if (_stepIndex > 0)
            ShowStep(_stepIndex - 1);
    }

    /// <summary>
    /// Sack calls this after each pour; it only counts on a step whose task is pouring.
    /// </summary>
    public void OnGrainPoured()
    {
        if (_isTourActive && steps[_stepIndex].task == StepTask.PourGrain)
            _grainPoured = true;
    }

    void ShowStep(int index)
    {
        _stepIndex = index;
        _grainPoured = false;
        player.transform.position = steps[index].point.position;
        player.transform.rotation = steps[index].point.rotation;
        RefreshTourTexts();
    }

    void ShowEndPanel()
    {
        tourUI.SetActive(false);
        endPanel.SetActive(true);
        RefreshEndPanel();
        // The panel's buttons need a free cursor, and the view stays still behind it.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        player.enabled = false;
    }

    public void FreeRoam()
    {
        endPanel.SetActive(false);
        _isTourActive = false;
        player.enabled = true;
        player.movementEnabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        ModelManager.Instance.SetSwitchAllowed(true);
    }

    public void SetTourUIVisible(bool visible)
    {
        tourUI.SetActive(visible && _isTourActive && !IsEndPanelActive);
    }

    public void RefreshTourTexts()
    {
        if (!_isTourActive)
            return;

        LanguageManager lang = LanguageManager.Instance;
        hintText.text = lang.arrowKeyHint;
        backButtonText.text = lang.backButton;
        continueButtonText.text = lang.continueText;

        StepTask task = steps[_stepIndex].task;
        if (task == StepTask.None)
            taskText.text = "";
        else if (StepDone)
            taskText.text = lang.stepComplete;
        else
            taskText.text = task == StepTask.OpenContraption ? lang.openContraption : lang.pourGrainPrompt;
    }

    public void RefreshEndPanel()
    {
        LanguageManager lang = LanguageManager.Instance;
        endTitleText.text = lang.tourComplete;
        mainMenuButtonText.text = lang.mainMenu;
        freeRoamButtonText.text = lang.freeRoam;
    }
}
