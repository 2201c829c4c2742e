/*
 * Ties a UI button to an incentivized ad from MIBEVO_Show. A click subscribes GiveReward to the
 * static completion event and requests the ad. The reward adds gold, refreshes the money text, and
 * then unsubscribes itself. The button is interactable only while the ad is reported available.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarnButton : MonoBehaviour
{
    public Text rewardText;
    public Text moneyText;
    Button earnButton;

    private void GiveReward()
    {
        PlayerData.Gold += 15;  //ВЫБИРАЕМ СУММУ
        moneyText.text = PlayerData.Gold.ToString();
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    private void OnEnable()
    {
        if (earnButton == null)
        {
            earnButton = gameObject.GetComponent<Button>();
        }
        // Clearing first keeps repeated enables from stacking duplicate click handlers.
        earnButton.onClick.RemoveAllListeners();
        earnButton.onClick.AddListener(EarnButtonHandler);
    }

    private void OnDisable()
    {
        
    }

    private void OnDestroy()
    {
        // Drops any pending subscription so the static event keeps no handler belonging to a
        // destroyed button.
        MIBEVO_Show.IncentivizedComplited -= GiveReward;
    }

    public void EarnButtonHandler()
    {
        MIBEVO_Show.IncentivizedComplited -= GiveReward;  //At most one pending reward
        MIBEVO_Show.IncentivizedComplited += GiveReward;  //Subscribe to event
        MIBEVO_Show.Instance.ShowIncentivized();
    }

    private void Update()
    {
        earnButton.interactable = MIBEVO_Show.IncentivizedAvailable;
    }
}
