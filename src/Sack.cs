/*
 * Pours grain from a sack when the player interacts with it, playing an animation, particles and
 * audio for pourDuration, then waiting returnDuration before another pour is accepted. Each pour
 * is worth grainDuration seconds of dust, but that time is only banked once the contraption is
 * open. Pours made while it is closed are counted and then converted by Update when the
 * contraption opens. PlayDust waits dustDelay, then runs the dust particles until the banked time
 * is used up, and any time added meanwhile extends the run.
 */
using System.Collections;
using UnityEngine;

public class Sack : MonoBehaviour
{
    [Header("Timing")]
    public float pourDuration = 2f;
    public float returnDuration = 2f;
    public float grainDuration = 20f;
    public float dustDelay = 5f;

    [Header("References")]
    public ParticleSystem grainParticles;
    public ParticleSystem dustParticles;
    public Contraption contraption;

    [Header("Audio")]
    public AudioSource grainAudio;

    private Animator _animator;
    private Outline[] _outlines;
    private bool _isPouring = false;
    private bool _grainInHopper = false;
    /// <summary>
    /// Pours not yet turned into dust time. For example, three pours while closed with
    /// grainDuration 20 add 60 seconds when the contraption opens.
    /// </summary>
    private int _grainPourCount = 0;
    /// <summary>
    /// Non-null while PlayDust runs, so added time extends the running coroutine instead of
    /// starting a second one.
    /// </summary>
    private Coroutine _dustCoroutine;
    private float _dustTimeRemaining = 0f;

    public bool IsPouring => _isPouring;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _outlines = GetComponentsInChildren<Outline>(true);
        if (grainParticles != null) grainParticles.Stop();
        if (dustParticles != null) dustParticles.Stop();
        if (grainAudio != null) grainAudio.Stop();
    }

    void Update()
    {
        if (_grainInHopper && contraption != null && contraption.IsOpen)
        {
            _grainInHopper = false;
            _dustTimeRemaining += grainDuration * _grainPourCount;
            _grainPourCount = 0;
            if (_dustCoroutine == null)
            {
                _dustCoroutine = StartCoroutine(PlayDust());
            }
        }
    }

    public void Interact()
    {
        // Interactions are ignored until both the pour and the return wait have finished.
        if (_isPouring) return;
        StartCoroutine(Pour());
    }

    public void SetOutline(bool enabled)
    {
        foreach (var outline in _outlines)
        {
            outline.enabled = enabled;
        }
    }

    IEnumerator Pour()
    {
        _isPouring = true;
        _grainPourCount++;

        _animator.SetTrigger("Pour");

        if (grainParticles != null) grainParticles.Play();
        if (grainAudio != null) grainAudio.Play();

        // These waits use scaled time, so they stop while the game is paused.
        yield return new WaitForSeconds(pourDuration);

        if (grainParticles != null) grainParticles.Stop();
        if (grainAudio != null) grainAudio.Stop();

        yield return new WaitForSeconds(returnDuration);

        _isPouring = false;
        if (TourManager.Instance != null) TourManager.Instance.OnGrainPoured();

        // Already open: dust time is added right away for the pours not yet counted (none if Update
        // counted this one when the supply opened mid-pour), and the count is cleared so Update
        // cannot add it a second time.
        if (contraption != null && contraption.IsOpen)
        {
            _dustTimeRemaining += grainDuration * _grainPourCount;
            _grainPourCount = 0;
            if (_dustCoroutine == null)
            {
                _dustCoroutine = StartCoroutine(PlayDust());
            }
        }
        else
        {
            _grainInHopper = true;
        }
    }

    IEnumerator PlayDust()
    {
        yield return new WaitForSeconds(dustDelay);
        if (dustParticles != null) dustParticles.Play();

        // Time added during the dustDelay wait or during this loop is also consumed here. With 40
        // seconds banked, dust plays for about 40 seconds after the delay.
        while (_dustTimeRemaining > 0f)
        {
            _dustTimeRemaining -= Time.deltaTime;
            yield return null;
        }

        if (dustParticles != null) dustParticles.Stop();
        // Clearing the handle lets the next banked time start a fresh PlayDust.
        _dustCoroutine = null;
    }
}
