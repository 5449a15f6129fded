/*
 * Switches between two versions of the mill, along with their collider groups, interactable lists
 * and the player capsule radius. The historic model only has its renderers hidden, while mlynPoly
 * is deactivated as a whole. The current choice is stored in PlayerPrefs "currentModel", which
 * ToggleModel reads back to flip it. Trigger zones can block switching; a counter tracks them so
 * overlapping zones work, and the result is pushed to the pause menu's switch button.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelManager : MonoBehaviour
{
    public static ModelManager Instance;

    public GameObject historickyMlyn;
    public GameObject mlynPoly;

    [Header("Swappable Colliders")]
    public GameObject historickyColliders;
    public GameObject mlynPolyColliders;

    [Header("Interactable Objects")]
    public List<GameObject> historickyInteractables;
    public List<GameObject> mlynPolyInteractables;

    /// <summary>
    /// Number of restricted zones the player is inside; switching is allowed only while it is 0.
    /// </summary>
    private int _restrictedZoneCount;

    [Header("Player")]
    public CharacterController playerController;
    public float historickyRadius = 0.2f;
    public float mlynPolyRadius = 0.2f;

    private bool _switchAllowed = true;

    void Awake()
    {
        if (Instance == null)
            Instance = this;

        // Applies the menu's choice in Awake; a missing key gives 0.
        bool usePoly = PlayerPrefs.GetInt("startModel", 0) == 1;
        SetModel(usePoly);

    }


    public void SetModel(bool usePoly)
    {
        // Swap mesh renderers
        SetRenderersEnabled(historickyMlyn, !usePoly);
        mlynPoly.SetActive(usePoly);

        // Swap colliders
        if (historickyColliders != null) historickyColliders.SetActive(!usePoly);
        if (mlynPolyColliders != null) mlynPolyColliders.SetActive(usePoly);

        // Swap interactables (anything you add to the lists gets toggled)
        foreach (GameObject go in historickyInteractables)
            go.SetActive(!usePoly);
        foreach (GameObject go in mlynPolyInteractables)
            go.SetActive(usePoly);

        // Swap player capsule radius to fit each model
        if (playerController != null)
            playerController.radius = usePoly ? mlynPolyRadius : historickyRadius;

        PlayerPrefs.SetInt("currentModel", usePoly ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void ToggleModel()
    {
        if (!_switchAllowed) return;
        // The state is read from PlayerPrefs rather than a field, which works because SetModel,
        // called in Awake, always writes "currentModel".
        bool currentlyPoly = PlayerPrefs.GetInt("currentModel", 0) == 1;
        SetModel(!currentlyPoly);
    }

    public void SetSwitchAllowed(bool allowed)
    {
        _switchAllowed = allowed;
        // Tour overrides zone restriction
        if (TourManager.Instance != null && TourManager.Instance.IsTourActive)
            PauseMenu.Instance.SetSwitchButtonAllowed(false);
        else
            PauseMenu.Instance.SetSwitchButtonAllowed(allowed);
    }

    public void EnterRestrictedZone()
    {
        _restrictedZoneCount++;
        SetSwitchAllowed(_restrictedZoneCount == 0);
    }

    public void ExitRestrictedZone()
    {
        _restrictedZoneCount--;
        // Clamped so an exit without a matching enter leaves 0, not -1; the next enter then gives
        // 1 and correctly blocks switching.
        if (_restrictedZoneCount < 0) _restrictedZoneCount = 0;
        SetSwitchAllowed(_restrictedZoneCount == 0);
    }

    private void SetRenderersEnabled(GameObject obj, bool enabled)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
            r.enabled = enabled;
    }
}
