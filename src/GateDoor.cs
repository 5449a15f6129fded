/*
 * Animated gate. Each Toggle flips a stored open flag and pushes it into the Animator's "IsOpen"
 * bool, and SetOutline switches the child outlines that serve as its highlight.
 */
using UnityEngine;

public class GateDoor : MonoBehaviour
{
    private Animator _animator;
    public bool IsOpen => _isOpen;
    private bool _isOpen;
    private Outline[] _outlines;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _outlines = GetComponentsInChildren<Outline>(true);
    }

    public void Toggle()
    {
        _isOpen = !_isOpen;
        _animator.SetBool("IsOpen", _isOpen);
    }

    public void SetOutline(bool enabled)
    {
        foreach (Outline o in _outlines)
            o.enabled = enabled;
    }
}
