/*
 * Drives an animated water-supply contraption. Toggle flips one open flag and pushes it to the
 * Animator's "IsOpen" bool. It also shows or hides the drive-water object and starts or stops the
 * linked water wheel and all three audio sources together, so visuals and sound stay in step.
 * Start resets water and audio to the closed state, matching the flag's initial false. SetOutline
 * switches the highlight components for the interaction script.
 */
using UnityEngine;

public class Contraption : MonoBehaviour
{
    private Animator _animator;
    private bool _isOpen;
    /// <summary>
    /// Gathered with inactive children included, so highlights on parts that are currently hidden
    /// are switched too.
    /// </summary>
    private Outline[] _outlines;

    public bool IsOpen => _isOpen;

    // Water wheel reference
    public WaterWheel waterWheel;

    [Header("Drive Water")]
    public GameObject driveWater;
    [Header("Audio")]
    public AudioSource driveWaterAudio;
    public AudioSource millstoneAudio;
    public AudioSource gearsAudio;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _outlines = GetComponentsInChildren<Outline>(true);
        // Every optional reference is null-checked, so the contraption works with any subset of
        // them assigned.
        if (driveWater != null) driveWater.SetActive(false);
        if (driveWaterAudio != null) driveWaterAudio.Stop();
        if (millstoneAudio != null) millstoneAudio.Stop();
        if (gearsAudio != null) gearsAudio.Stop();
    }

    public void Toggle()
    {
        _isOpen = !_isOpen;
        // _animator is fetched in Start, so Toggle must not run before Start.
        _animator.SetBool("IsOpen", _isOpen);

        if (driveWater != null) driveWater.SetActive(_isOpen);

        if (_isOpen)
        {
            // Start water wheel spinning
            if (waterWheel != null) waterWheel.StartSpinning();

            // Play water, millstone and gears audio
            if (driveWaterAudio != null) driveWaterAudio.Play();
            if (millstoneAudio != null) millstoneAudio.Play();
            if (gearsAudio != null) gearsAudio.Play();
        }
        else
        {

            // Stop water wheel
            if (waterWheel != null) waterWheel.StopSpinning();

            // Stop audio
            if (driveWaterAudio != null) driveWaterAudio.Stop();
            if (millstoneAudio != null) millstoneAudio.Stop();
            if (gearsAudio != null) gearsAudio.Stop();
        }
    }

    public void SetOutline(bool enabled)
    {
        foreach (Outline o in _outlines)
            o.enabled = enabled;
    }
}
