using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Index 0 is fuel and index 1 is condition in both statSliders and playerCar.stats; stats must be
/// at least as long as statSliders.
/// </summary>
public class StatsController : MonoBehaviour
{
    public static StatsController instance;

    [SerializeField]
    private Slider[] statSliders;

    /// <summary>
    /// One cached wait object is reused for every tick.
    /// </summary>
    WaitForSeconds delay = new WaitForSeconds(1);   
    PlayerCar playerCar;
    CarView carView;

    public bool isCanDecrementFuel; //Отключение уменьшения топлива

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Throws if no owned car matches the selected type.
        playerCar = PlayerData.instance.playerCars.First(x => x.type == PlayerData.SelectedCarType); //Находим наш класс машины, который записан в PlayerData

        Debug.Log(playerCar.type);
        carView = GameManager.instance.playerCar;              //Находим наш сcript машины
        StartCoroutine(StatsTick());    //Запускай корутину
    }

    /// <summary>
    /// Each second drains fuelConsumption, e.g. maxValue 100 at 0.5 empties in 200 ticks and warns
    /// after 160, at 20 left.
    /// </summary>
    IEnumerator StatsTick()     //Корутина
    {
        while (enabled) //пока включен
        {
            UpdateSliders();    //Обновление слайдеров параметров машины (Топливо и состояние)

            yield return delay; //Подождать delay - 1 секунду

            if (isCanDecrementFuel) //Если включено уменьшение топлива
            {
                playerCar.stats[0].value -= carView.fuelConsumption; //Уменьшаем топливо

                if (playerCar.stats[0].value <= 0)  //Если топлива нет
                {
                    GameManager.instance.GameOver(playerCar.stats[0].loseByStatString, false);
                    // The tank is saved full after game over; break then ends ticking for good.
                    RefillFuel();
                    break;
                }
                else if(!playerCar.stats[0].isWarningMessageShown && playerCar.stats[0].value <= playerCar.stats[0].maxValue * 0.2f)
                {
                    // Warns once at 20% of maxValue, re-armed only by a refill.
                    playerCar.stats[0].isWarningMessageShown = true;

                    GameManager.instance.poppupMessage.Show("Refill Needed");
                }
            }
        }
    }

    public void SetIsCanDecrementFuel(bool value)  //Установка value
    {
        isCanDecrementFuel = value;
    }

    /// <summary>
    /// Applies crash damage at once; at zero or below the game ends and condition is restored.
    /// </summary>
    public void GetDamage(float value)  //Получить урон(Авария)
    {
        playerCar.stats[1].value -= value; //Отнимаем здоровье

        UpdateSliders();    //Обновление слайдеров параметров машины (Топливо и состояние)
        
        if (playerCar.stats[1].value <= 0)  //Если умерла
        {
            GameManager.instance.GameOver(playerCar.stats[1].loseByStatString, true);
            // Saved fully repaired so the next run starts whole.
            Repair();
        }
        else if(!playerCar.stats[1].isWarningMessageShown && playerCar.stats[1].value <= playerCar.stats[1].maxValue * 0.2f)
        {
            playerCar.stats[1].isWarningMessageShown = true;

            GameManager.instance.poppupMessage.Show("Repair Needed");
        }
    }

    void UpdateSliders()    //Обновление слайдеров параметров машины (Топливо и прочность)
    {
        for (int i = 0; i < statSliders.Length; i++)
        {
            statSliders[i].value = playerCar.stats[i].value / playerCar.stats[i].maxValue;
        }
    }

    public void RefillFuel()    //Заправка машины
    {
        playerCar.stats[0].value = playerCar.stats[0].maxValue; //Сетим максимум
        // Clearing the flag re-arms the 20% warning.
        playerCar.stats[0].isWarningMessageShown = false;

        // Persisted on every restore.
        PlayerData.instance.SaveData(); //Сохраняем
    }

    public void Repair()    //Ремонт машины
    {
        playerCar.stats[1].value = playerCar.stats[1].maxValue; //Сетим максимум
        playerCar.stats[1].isWarningMessageShown = false;

        PlayerData.instance.SaveData(); //Сохраняем
    }
}
