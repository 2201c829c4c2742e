using UnityEngine;

/// <summary>
/// A car the tow truck can hook; while it is not towed it is blocked (parked).
/// </summary>
public class CarEvacuation : MonoBehaviour
{
    [Tooltip("Where the crane hooks sit while the car is coupled")]
    public Transform hookPos;
    public bool block = true;
    public EvacuationState state = EvacuationState.Decoupled;

    public void ChangeState(EvacuationState newState)
    {
        state = newState;
        block = newState == EvacuationState.Decoupled;
    }
}
