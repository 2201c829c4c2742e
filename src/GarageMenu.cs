/*
 * Runs the garage screen: it shows one car model at a time from the children of GarageCars and
 * keeps the selected index tied to the matching PlayerData car by type. The screen also shows buy,
 * go, upgrade and earn controls based on whether that car is bought and on the game mode. Init
 * must run first, because OnEnable reads the menu reference that only Init assigns. Swype steps
 * through the cars with wrap-around, and in Career mode ShowSelectCar replaces the index with the
 * enum value of the car type. ClickButtonBuy either buys the car or saves and opens mission
 * selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GarageMenu : MonoBehaviour {
   
    private static System.Action<PlayerCar> OnChangeCar;

    public GameObject buyObject;
    public GameObject buyTextObject;

    public Button goButton;
    public Button upgradesButton;
    public Button earnButtonGarage;

    public Text MoneyText;
    public Text CostText;
    public Text EngineText;
    public Text BreaksText;
    public Text TiresText;

    public GameObject Prew;
    public GameObject Next;
    public GameObject cheatButton;
    public Transform GarageCars;

    public List<CarView> CarList;
    public List<float> SpeedList;
    public List<float> KList;
    public List<int> CostList;
    public int numberCar;
    [SerializeField] private int countCar;


    [SerializeField]
    private PlayerCar playerCurrentCar;

    private MenuController menu;

    public void Init() {
        numberCar = 0;
        countCar = PlayerData.instance.playerCars.Count;
        menu = FindObjectOfType<MenuController>();

    }

    void OnEnable()
    {
        // The cheat button appears only in development builds.
        cheatButton.SetActive(Debug.isDebugBuild);
        Prew.SetActive(menu.SelectedGameMode == GameMode.FreeRide);
        Next.SetActive(menu.SelectedGameMode == GameMode.FreeRide);

        // Car views are gathered from GarageCars only while the list is empty, and all of them
        // start hidden.
        if (CarList == null || (CarList != null && CarList.Count == 0)) {
            CarList = new List<CarView>(GarageCars.GetComponentsInChildren<CarView>());

            foreach (var car in CarList) {
                car.gameObject.SetActive(false);
            }
        }

        countCar = PlayerData.instance.playerCars.Count;
        Debug.Log(countCar);
            
        // The starting index is the view whose type matches the menu's remembered car type.
        var item = CarList.FirstOrDefault(car => car.type == menu.carType);

        numberCar = CarList.IndexOf(item);

        SetCurrentCar();
        ShowSelectCar();
    }

    public void Swype(int dir) {
        // C# % keeps the sign of the dividend: with 5 cars, index 0 and dir -1 gives -1, which
        // resets to 4, and index 4 with dir +1 gives 0.
        numberCar = (numberCar + dir) % CarList.Count;

        if (numberCar < 0) {
            numberCar = CarList.Count - 1;
        }

        ShowSelectCar();
    }

    public void UpdateMoney() {
        MoneyText.text = PlayerData.Gold.ToString();
    }

    public void ShowSelectCar() {
        SetCurrentCar();

        // The menu remembers the shown car type, which later selects the car for mission
        // selection.
        menu.carType = CarList[numberCar].type;
        MoneyText.text = PlayerData.Gold.ToString();

        if (PlayerData.GameMode == GameMode.Career) {
            // In Career the numeric enum value of the car type becomes the CarList index, so the
            // current car is looked up again below for that index.
            numberCar = ( int ) menu.carType;
        }

        SetCurrentCar();

        foreach (CarView car in CarList) {
            car.gameObject.SetActive(false);
        }

        CarList[numberCar].gameObject.SetActive(true);

        MoneyText.text = PlayerData.Gold.ToString();
        // A price is only shown for an unbought car in FreeRide.
        if (!playerCurrentCar.bought && PlayerData.GameMode == GameMode.FreeRide) {
            CostText.text = playerCurrentCar.price.ToString();
        }

        buyObject.SetActive(!playerCurrentCar.bought);
        buyTextObject.SetActive(!playerCurrentCar.bought);

        upgradesButton.interactable = playerCurrentCar.bought || PlayerData.GameMode == GameMode.Career;
        goButton.gameObject.SetActive(playerCurrentCar.bought);

        earnButtonGarage.gameObject.SetActive(true);

        // Career hides buying and earning and always allows Go, whatever the bought flag says.
        if (PlayerData.GameMode == GameMode.Career) {
            buyObject.SetActive(false);
            buyTextObject.SetActive(false);

            goButton.gameObject.SetActive(true);
            goButton.interactable = true;

            earnButtonGarage.gameObject.SetActive(false);
        }
    }

    public GameObject ChooseMissionGO;
    public GameObject upgradesMenuGO;
    /// <summary>
    /// A bought car, or any car in Career, saves and goes on to mission selection. Otherwise the car is bought if gold is
    /// at least the price; when gold is short nothing happens.
    /// </summary>
    public void ClickButtonBuy() {
        if (playerCurrentCar.bought || PlayerData.GameMode == GameMode.Career) {
            if (menu) {
                PlayerData.instance.SaveData();
                menu.carType = CarList[numberCar].type;
                ChooseMissionGO.SetActive(true);
                gameObject.SetActive(false);
                upgradesMenuGO.SetActive(false);
            }
        }
        else if (PlayerData.Gold >= playerCurrentCar.price) {
            // Gold is spent only after the affordability check above, and ShowSelectCar then swaps
            // the buy controls for Go.
            playerCurrentCar.bought = true;
            PlayerData.Gold -= playerCurrentCar.price;

            ShowSelectCar();
        }
    }
    /// <summary>
    /// Each stat is the per-index base plus 10 per upgrade level above 1: base speed 120 with
    /// EngineUpgrade 3 shows 140.
    /// </summary>
    public void UpdateValues() {
        MoneyText.text = PlayerData.Gold.ToString();

        float speed = SpeedList[numberCar] + (playerCurrentCar.EngineUpgrade - 1) * 10;
        float k = KList[numberCar] + (playerCurrentCar.BrakeUpgrade - 1) * 10;
        float cost = CostList[numberCar] + (playerCurrentCar.SteerUpgrade - 1) * 10;

        EngineText.text = speed.ToString();
        BreaksText.text = k.ToString();
        TiresText.text = cost.ToString();
    }

    void SetInitialCarNumber() {
        numberCar = -1;
        for (int i = 0; i < PlayerData.instance.playerCars.Count - 1; i++) {
            if (PlayerData.instance.playerCars[i].current) {
                numberCar = i;
                break;
            }
        }

        // When no car is marked current, the first car becomes the current one.
        if (numberCar == -1) {
            numberCar = 0;
            PlayerData.instance.playerCars[0].current = true;
        }
    }

    /// <summary>
    /// Exactly one player car ends up flagged current: the first whose type matches the shown view.
    /// First throws when no player car has that type.
    /// </summary>
    public void SetCurrentCar() {
        playerCurrentCar = null;
        PlayerData.instance.playerCars.ForEach(car => {
            car.current = false;
        });

        playerCurrentCar = PlayerData.instance.playerCars.First(x => x.type == CarList[numberCar].type);
        playerCurrentCar.current = true;
    }

    public void ClickButtonCheat() {
        PlayerData.Gold += 10000;
        // Refreshes the gold and stat texts so the added gold shows at once.
        this.UpdateValues();
    }
}
