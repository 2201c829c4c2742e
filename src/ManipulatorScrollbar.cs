using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Crane control: pressed while the player holds it, back to the neutral 0.5 on release.
/// </summary>
public class ManipulatorScrollbar : Scrollbar
{
    public bool pressed;
    public bool revers;

    /// <summary>
    /// Read reversed when revers is set.
    /// </summary>
    public new float value
    {
        get { return revers ? 1f - base.value : base.value; }
        set { base.value = value; }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        pressed = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        pressed = false;
        base.value = 0.5f;
    }
}
