using UnityEngine;
using UnityEngine.UI;

public class KostylHarvestTutorial : MonoBehaviour
{
    public Text tutorialText;
    public string[] slides;
    int currentIndex;

    /// <summary>
    /// The first slide is shown, and currentIndex then moves to 1. The first click pre-increments
    /// it to 2, so the second slide is skipped.
    /// </summary>
    private void Awake()
    {
        tutorialText.text = slides[currentIndex++];
    }

    public void OnScreenClick()
    {
        // After the last slide the tutorial object hides itself.
        if(++currentIndex >= slides.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        tutorialText.text = slides[currentIndex];

    }
}
