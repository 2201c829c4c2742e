/*
 * Drives the single fill button that the fill points share. Enabling it records the stat type,
 * sets the label and cost, and attaches Fill. Disabling it detaches Fill and hides the button.
 * Fill restores fuel or condition through StatsController and then closes the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillPointsController : MonoBehaviour
{
    public GameObject fillButtonGO;
    public Button fillButton;
    public Text costText;
    public Text messageText;
    public Text moneyText;
    /// <summary>
    /// Kept from the last enabling call so Fill knows which stat to restore.
    /// </summary>
    StatType fillStatType;

    public void SetFillButton(bool value, StatType fillStatType, int cost = 10)    //Настройка кнопки
    {
        if (value) //Включаем
        {
            this.fillStatType = fillStatType;
            // Stat types other than Fuel and Repair leave the previous message text in place.
            switch (fillStatType)
            {
                case StatType.Fuel:
                    messageText.text = "REFILL";
                    break;
                case StatType.Repair:
                    messageText.text = "REPAIR";
                    break;
            }

            costText.text = cost.ToString();
            // Example: with 8 gold and a cost of 10, the button is shown but stays
            // non-interactable.
            fillButton.interactable = PlayerData.Gold >= cost;   //Если не хватает денег
            fillButton.onClick.AddListener(Fill);   //Вешаем событие на клик
            moneyText.text = PlayerData.Gold.ToString();
        }
        else   //Выключаем
        {
            fillButton.onClick.RemoveListener(Fill);    //Удаляем событие клика
        }

        fillButtonGO.SetActive(value);  //Включаем или выключаем
    }

    public void Fill()  //Заправка/ремонт машины
    {
        switch (fillStatType)
        {
            case StatType.Fuel:
                StatsController.instance.RefillFuel();
                break;
            case StatType.Repair:
                StatsController.instance.Repair();
                break;
        }


        // Passing the stored fillStatType leaves it unchanged; the cost argument is not read when
        // disabling.
        SetFillButton(false, fillStatType, 10);  //Выключаем кнопку
    }
}
