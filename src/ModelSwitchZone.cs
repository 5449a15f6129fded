/*
 * Trigger volume that reports a "Player"-tagged collider entering or leaving to ModelManager,
 * which blocks model switching while the player is inside.
 */
using UnityEngine;

public class ModelSwitchZone : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            ModelManager.Instance.EnterRestrictedZone();
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
            ModelManager.Instance.ExitRestrictedZone();
    }
}
