using UnityEngine;
using UnityEngine.UI;

public class KostylHarvestTutorial : MonoBehaviour
{
    public Text tutorialText;
    public string[] slides;
    int currentIndex;

    /// <summary>
    /// The first slide is shown; each click moves on to the next one.
    /// </summary>
    private void Awake()
    {
        tutorialText.text = slides[currentIndex];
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
