/*
 * Trigger zone that shows the shared fill button while a Player-tagged collider is inside and
 * hides it on exit. It passes its own stat type and cost to FillPointsController.
 */
using UnityEngine;

public class FillPoint : MonoBehaviour
{
    public FillPointsController fillPointsController;
    public StatType fillStatType;
    public int fillCost;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            SetFillButtonActive(true);  //Включаем кнопку
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            SetFillButtonActive(false); //Выключаем кнопку
        }
    }

    private void SetFillButtonActive(bool value)    //Настройка кнопки
    {
        fillPointsController.SetFillButton(value, fillStatType, fillCost);
    }
}
