using UnityEngine;

/// <summary>
/// The scene's parked bot cars that the tow truck can hook.
/// </summary>
public class BotController : MonoBehaviour
{
    public CarEvacuation[] bots;

    /// <summary>
    /// Every bot starts decoupled, so it stays blocked until the tow truck couples it.
    /// </summary>
    public void Init()
    {
        foreach (CarEvacuation bot in bots)
        {
            bot.ChangeState(EvacuationState.Decoupled);
        }
    }
}
