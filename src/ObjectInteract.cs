/*
 * Each frame casts a ray from the screen centre and picks a target from the hit collider's parents
 * in priority order: gate, then contraption, then a grain sack that is not pouring. The chosen
 * target is outlined, any others are cleared, and the prompt shows a localized hint; a left click
 * then triggers the target. The target is also remembered so a mobile button can trigger it
 * through OnInteractButtonPressed. When time is paused, nothing is hit, or nothing qualifies,
 * HideAll clears every outline and hides the prompt.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class ObjectInteract : MonoBehaviour
{
    public float rayDistance = 5f;
    public TextMeshProUGUI interactPrompt;
    [Header("Mobile")]
    public GameObject interactButton;

    /// <summary>
    /// The _last fields remember which object currently has its outline on, so that outline can be
    /// switched off when the ray moves away.
    /// </summary>
    private GateDoor _lastGate;
    private Contraption _lastContraption;
    private Sack _lastGrainSack;

    /// <summary>
    /// The _current fields hold the single target the interact button acts on; after each frame at
    /// most one of them is non-null.
    /// </summary>
    private GateDoor _currentGate;
    private Contraption _currentContraption;
    private Sack _currentGrainSack;

    void Start()
    {
        if (interactPrompt != null)
            interactPrompt.gameObject.SetActive(false);
    }

    void Update()
    {
        // A time scale of 0 counts as paused: highlights are removed and no input is read.
        if (Time.timeScale == 0)
        {
            HideAll();
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2f, Screen.height / 2f));
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, rayDistance))
        {
            // GetComponentInParent lets the ray hit any child collider of an interactable.
            GateDoor gate = hit.collider.GetComponentInParent<GateDoor>();
            Contraption contraption = hit.collider.GetComponentInParent<Contraption>();
            Sack sack = hit.collider.GetComponentInParent<Sack>();

            // Block gate interaction during tour
            if (TourManager.Instance != null && TourManager.Instance.IsTourActive)
                gate = null;

            if (gate != null)
            {
                gate.SetOutline(true);
                // The new gate is outlined first and the previous one is turned off only if it
                // differs, so looking at the same gate every frame keeps its outline on.
                if (_lastGate != null && _lastGate != gate) _lastGate.SetOutline(false);
                _lastGate = gate;
                _currentGate = gate;
                _currentContraption = null;
                _currentGrainSack = null;
                ClearContraption();
                ClearGrainSack();
                // Unlike HideAll, this path does not null-check interactPrompt, so it must be
                // assigned.
                interactPrompt.gameObject.SetActive(true);
                interactPrompt.text = gate.IsOpen
                    ? LanguageManager.Instance.interactHint + " " + LanguageManager.Instance.interactClose
                    : LanguageManager.Instance.interactHint + " " + LanguageManager.Instance.interactOpen;

                if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
                {
                    gate.Toggle();
                }
            }
            else if (contraption != null)
            {
                contraption.SetOutline(true);
                if (_lastContraption != null && _lastContraption != contraption) _lastContraption.SetOutline(false);
                _lastContraption = contraption;
                _currentContraption = contraption;
                _currentGate = null;
                _currentGrainSack = null;
                ClearGate();
                ClearGrainSack();
                interactPrompt.gameObject.SetActive(true);
                interactPrompt.text = contraption.IsOpen
                    ? LanguageManager.Instance.interactHint + " " + LanguageManager.Instance.interactClose
                    : LanguageManager.Instance.interactHint + " " + LanguageManager.Instance.interactOpen;

                if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
                {
                    contraption.Toggle();
                }
            }
            else if (sack != null && !sack.IsPouring)
            {
                sack.SetOutline(true);
                if (_lastGrainSack != null && _lastGrainSack != sack) _lastGrainSack.SetOutline(false);
                _lastGrainSack = sack;
                _currentGrainSack = sack;
                _currentGate = null;
                _currentContraption = null;
                ClearGate();
                ClearContraption();
                interactPrompt.gameObject.SetActive(true);
                interactPrompt.text = LanguageManager.Instance.interactHint + " " + LanguageManager.Instance.pourGrain;

                if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
                {
                    sack.Interact();
                }
            }
            else
            {
                HideAll();
            }
        }
        else
        {
            HideAll();
        }
    }

    public void OnInteractButtonPressed()
    {
        // Checked in the same priority order as Update, returning after the first target found.
        if (_currentGate != null) { _currentGate.Toggle(); return; }
        if (_currentContraption != null) { _currentContraption.Toggle(); return; }
        if (_currentGrainSack != null) { _currentGrainSack.Interact(); }
    }

    void ClearGate()
    {
        if (_lastGate != null) { _lastGate.SetOutline(false); _lastGate = null; }
        _currentGate = null;
    }

    void ClearContraption()
    {
        if (_lastContraption != null) { _lastContraption.SetOutline(false); _lastContraption = null; }
        _currentContraption = null;
    }

    void ClearGrainSack()
    {
        if (_lastGrainSack != null) { _lastGrainSack.SetOutline(false); _lastGrainSack = null; }
        _currentGrainSack = null;
    }

    /// <summary>
    /// Also runs on every paused frame, so outlines stay off while time is stopped.
    /// </summary>
    void HideAll()
    {
        ClearGate();
        ClearContraption();
        ClearGrainSack();
        if (interactPrompt != null) interactPrompt.gameObject.SetActive(false);
    }
}
