using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public Slider slider;

    /// <summary>
    /// Load progress, 0 to 1.
    /// </summary>
    public float value
    {
        get { return slider.value; }
        set { slider.value = value; }
    }
}
