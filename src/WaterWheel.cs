/*
 * Spins the listed transforms about their own axes at a speed that ramps linearly, so the wheel
 * eases up and coasts down instead of jumping. StartSpinning and StopSpinning only set a flag, and
 * Update moves the speed and rotates each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterWheel : MonoBehaviour
{
    [System.Serializable]
    public class WheelPart
    {
        public Transform part;
        public Vector3 axis = Vector3.forward;
    }

    public List<WheelPart> parts;
    public float maxSpeed = 30f;
    public float spinUpTime = 2f;
    public float spinDownTime = 3f;

    private float _currentSpeed;
    private bool _isSpinning;

    private void Update()
    {
        // With maxSpeed 30 and spinUpTime 2, the speed rises by 15 per second and reaches 30 after
        // 2 seconds.
        if (_isSpinning)
            _currentSpeed = Mathf.MoveTowards(_currentSpeed, maxSpeed, maxSpeed / spinUpTime * Time.deltaTime);
        else
            _currentSpeed = Mathf.MoveTowards(_currentSpeed, 0, maxSpeed / spinDownTime * Time.deltaTime);

        if (_currentSpeed > 0)
        {
            foreach (var wheelPart in parts)
            {
                wheelPart.part.Rotate(wheelPart.axis * _currentSpeed * Time.deltaTime);
            }
        }
    }

    public void StartSpinning()
    {
        _isSpinning = true;
    }

    public void StopSpinning()
    {
        _isSpinning = false;
    }
}
