/*
 * First-person controller built on a CharacterController. Each frame it turns the body
 * horizontally and a camera pivot vertically from mouse or touch. Then, only if movementEnabled,
 * it moves from WASD or an on-screen joystick and applies gravity. Yaw goes straight onto the
 * transform, while pitch is accumulated in _xRotation so it can be clamped. The desktop and mobile
 * paths share the same speed, gravity and clamp settings.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;

[RequireComponent(typeof(CharacterController))]
public class FPSController : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed = 3f;
    public float gravity = -9.81f;

    [Header("Look")]
    public float mouseSensitivity = 0.3f;
    public float touchSensitivity = 0.3f;
    public float verticalClamp = 90f;
    public Transform cameraPivot;

    [Header("Mobile")]
    public FixedJoystick joystick;

    [HideInInspector] public bool movementEnabled = true;

    private CharacterController _cc;
    private float _yVelocity;
    /// <summary>
    /// Accumulated pitch in degrees, kept within plus or minus verticalClamp; with the default 90
    /// the camera can reach straight up or down but not past it.
    /// </summary>
    private float _xRotation;
    private Vector2 _lastTouchPos;
    /// <summary>
    /// -1 means no finger is steering the look; otherwise it holds the touchId of the finger that
    /// began on the right half of the screen.
    /// </summary>
    private int _lookTouchId = -1;

    void Start()
    {
        _cc = GetComponent<CharacterController>();
        EnhancedTouchSupport.Enable();
        // Locking and hiding the cursor keeps mouse delta arriving without the pointer leaving the
        // window.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // Look runs even when movementEnabled is false, so the camera can still turn while
        // movement is locked. A phone reads touches and the joystick instead of mouse and keys.
        bool mobile = Application.isMobilePlatform;
        if (mobile) HandleTouchLook(); else HandleLook();
        if (movementEnabled)
        {
            if (mobile) HandleMobileMovement(); else HandleMovement();
        }
    }

    void HandleLook()
    {
        // Mouse — desktop only
        Vector2 lookDelta = Mouse.current.delta.ReadValue();
        transform.Rotate(Vector3.up * lookDelta.x * mouseSensitivity);
        // Subtracted so that moving the mouse up tilts the view up; for example, delta.y 10 at
        // sensitivity 0.3 lowers _xRotation by 3 degrees.
        _xRotation -= lookDelta.y * mouseSensitivity;
        _xRotation = Mathf.Clamp(_xRotation, -verticalClamp, verticalClamp);
        cameraPivot.localRotation = Quaternion.Euler(_xRotation, 0f, 0f);
    }

    void HandleTouchLook()
    {
        var touches = UnityEngine.InputSystem.EnhancedTouch.Touch.activeTouches;

        foreach (var touch in touches)
        {
            float halfScreen = Screen.width / 2f;

            // Only the right half steers the camera, leaving the left half free for the joystick;
            // on a 1080-pixel-wide screen a touch at x 500 is skipped.
            if (touch.screenPosition.x < halfScreen)
                continue; // ignore left half

            if (touch.phase == UnityEngine.InputSystem.TouchPhase.Began)
            {
                // The Began frame only records the finger and its position, so it produces no
                // rotation.
                _lookTouchId = touch.touchId;
                _lastTouchPos = touch.screenPosition;
            }
            else if (touch.phase == UnityEngine.InputSystem.TouchPhase.Moved && touch.touchId == _lookTouchId)
            {
                // The delta is taken against this same finger's previous position, so switching
                // fingers does not cause a jump.
                Vector2 delta = touch.screenPosition - _lastTouchPos;
                _lastTouchPos = touch.screenPosition;

                transform.Rotate(Vector3.up * delta.x * touchSensitivity);
                _xRotation -= delta.y * touchSensitivity;
                _xRotation = Mathf.Clamp(_xRotation, -verticalClamp, verticalClamp);
                cameraPivot.localRotation = Quaternion.Euler(_xRotation, 0f, 0f);
            }
            else if (touch.phase == UnityEngine.InputSystem.TouchPhase.Ended && touch.touchId == _lookTouchId)
            {
                _lookTouchId = -1;
            }
        }
    }

    void HandleMovement()
    {
        float x = (Keyboard.current.dKey.isPressed ? 1 : 0) - (Keyboard.current.aKey.isPressed ? 1 : 0);
        float z = (Keyboard.current.wKey.isPressed ? 1 : 0) - (Keyboard.current.sKey.isPressed ? 1 : 0);

        // While grounded, vertical speed is pinned to a small downward value so it does not keep
        // growing and the controller stays pressed to the floor; isGrounded reflects the previous
        // Move call.
        if (_cc.isGrounded && _yVelocity < 0)
            _yVelocity = -2f;

        Vector3 move = transform.right * x + transform.forward * z;
        _cc.Move(move * moveSpeed * Time.deltaTime);

        // Gravity is integrated into _yVelocity and applied in a second Move, so horizontal and
        // vertical motion are resolved separately.
        _yVelocity += gravity * Time.deltaTime;
        _cc.Move(Vector3.up * _yVelocity * Time.deltaTime);
    }

    void HandleMobileMovement()
    {
        if (_cc.isGrounded && _yVelocity < 0)
            _yVelocity = -2f;

        // Without a joystick the player does not walk, but gravity still applies.
        float x = joystick != null ? joystick.Horizontal : 0f;
        float z = joystick != null ? joystick.Vertical : 0f;

        Vector3 move = transform.right * x + transform.forward * z;
        _cc.Move(move * moveSpeed * Time.deltaTime);

        _yVelocity += gravity * Time.deltaTime;
        _cc.Move(Vector3.up * _yVelocity * Time.deltaTime);
    }
}
