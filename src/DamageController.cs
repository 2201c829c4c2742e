using UnityEngine;

/// <summary>
/// Turns a hard crash of the car into damage to its condition.
/// </summary>
public class DamageController : MonoBehaviour
{
    [Tooltip("Relative speed from which a hit counts as a crash")]
    public float minCrashSpeed = 5f;
    public float damagePerSpeed = 2f;

    private void OnCollisionEnter(Collision collision)
    {
        float speed = collision.relativeVelocity.magnitude;
        if (speed >= minCrashSpeed)
        {
            StatsController.instance.GetDamage(speed * damagePerSpeed);
        }
    }
}
