using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
    public Text rewardText;

    /// <summary>
    /// Opens the win panel with the reward the mission paid.
    /// </summary>
    public void Show(int reward)
    {
        gameObject.SetActive(true);
        rewardText.text = reward.ToString();
    }
}
