/*
 * Sets up and runs one play session. Awake prepares the pool and the task controller, picks and
 * shows the player's vehicle, then starts the bots and loads saved data. Start hooks up the gold
 * display, steering, cargo visuals and the mission-completed event. During play it serves UI
 * buttons (rescue, diff lock, low gear, steering) that change the active RCCCarControllerV2. A
 * session ends through ShowWinMenu or GameOver: both hide the in-game GUI and stop time through
 * Time.timeScale. Other scripts reach the manager through the static instance property, and scene
 * changes go through Loading.LoadLevel after Play restores the time scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public BotController botController;
    public MonoPull pull;

    [Tooltip("Mission regime win menu")]
    public WinScreen winMenu;
    [Tooltip("FreeRide regime win menu")]
    public WinScreen taskCompletionMenu;

    public TaskController taskController;
    public Text moneyText;
    public GameObject lose_screen;
    public Text loseMessageText;
    public GameObject lostLogMessage;
    public TextManager textManager;
    [Header("Tutorials")]
    public GameObject tutorialObject;
    public GameObject tutorialLogging;
    public GameObject tutorialTow;

    [Header("GUIs")]
    [Tooltip("Shared between all cars GUI")]
    public GameObject commonGUI;
    [Tooltip("Shared between all cars car GUI")]
    public GameObject commonCarGUI;
    public PoppupMessage poppupMessage;

    [Tooltip("Tow truck GUI")]
    public GameObject towGUI;
    public GameObject towCarGUI;

    [Tooltip("Logging truck GUI")]
    public GameObject loggingTruckGUI;
    public GameObject loggingTruckCarGUI;
    public Button loggingTruckSwitchButton;

    public GameObject lowOnButton;
    public GameObject lowOffButton;
    /// <summary>
    /// Tracks whether low gear is engaged. LowGear flips it and reads it to decide whether to
    /// double or halve torque and top speed.
    /// </summary>
    private bool lowGear = false;

    public GameObject diffLockOnButton;
    public GameObject diffLockOffButton;
    public bool rain;
    /// <summary>
    /// Tracks whether the diff lock is engaged. DiffLock flips it and shows the matching on/off
    /// button.
    /// </summary>
    private bool diffLock = false;
    /// <summary>
    /// Cache behind the instance property. It stays null until something is found in the scene.
    /// </summary>
    private static GameManager _instance = null;

    public Transform playerTransform;

    [Header("Offroad Settings")]
    public bool inDirt = false;
    public Image DirtImage;
    public AudioSource MudAudioSource;
    public AudioSource SplashAudioSource;

    public CarView[] cars;
    public CarView playerCar;
    public GameObject explosionPrefab;

    [Tooltip("Respawn points")]
    public Transform[] resPoints;

    public LevelData data;

    private GameObject EvacuatedUAZ;
    private GameObject EvacuatedKAMAZ;

    /// <summary>
    /// Lazily looks up the scene's GameManager on first access and caches it. If no GameManager
    /// exists, FindObjectOfType yields null and every caller gets null.
    /// </summary>
    public static GameManager instance {
        get {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<GameManager>();

            return _instance;
        }
    }

    /// <summary>
    /// The order here matters. taskController.Init must run before ChooseCar, because ChooseCar
    /// reads currentTask. playerCar is only valid after ChooseCar, so the GUI checks on its type
    /// come after it.
    /// </summary>
    private void Awake() {
        pull.Init();
        taskController.Init();
        ChooseCar();
        if (playerCar.type == CarType.Evac)
            towCarGUI.SetActive(true);
        if (playerCar.type == CarType.Havest)
            loggingTruckCarGUI.SetActive(true);
        botController.Init();
        PlayerData.instance.LoadData();
    }
    /// <summary>
    /// Restores normal time after the next scene finishes loading, then unsubscribes so it runs
    /// only once per subscription.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        Time.timeScale = 1f;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Start() {
        MIBEVO_Show.Instance.ShowNow();

        // Completing the mission routes straight into ShowWinMenu, which guards itself against
        // repeated calls.
        taskController.MissionCompleted += ShowWinMenu;
        SceneManager.sceneLoaded += OnSceneLoaded;

        moneyText.text = PlayerData.Gold.ToString();
        // PlayerData.GoldChanged is a static event. OnDestroy removes this handler so it is not
        // called after the manager is gone.
        PlayerData.GoldChanged += OnGoldChanged;
        // Relies on playerTransform, which ChooseCar set during Awake.
        SetStereringType(PlayerData.steeringType);
        CheckTutorialComplition();
        // Cargo from the trailer type is shown a short moment later by the coroutine, in addition
        // to the cargo shown just below from actionRequired.
        StartCoroutine(ActiveTailer());
        if (taskController.currentTask.actionRequired == ItemType.LogDelivery) {
            playerCar.logs.SetActive(true);
        }
        if (taskController.currentTask.actionRequired == ItemType.BarrelDelivery) {
            playerCar.barrels.SetActive(true);
        }
    }

    void OnGoldChanged() {
        // Guards against the text being destroyed while the static event can still fire.
        if (moneyText != null) moneyText.text = PlayerData.Gold.ToString();
    }

    void OnDestroy() {
        PlayerData.GoldChanged -= OnGoldChanged;
    }

    /// <summary>
    /// Waits 0.1 seconds of scaled time, then shows cargo by trailer type: SmallLog turns on the
    /// logs object, BigLog the barrels object and BigOil the oil object. Any other type shows
    /// nothing.
    /// </summary>
    IEnumerator ActiveTailer() {
        yield return new WaitForSeconds(0.1f);

        if (taskController.currentTask.trailerType == TrailerType.SmallLog) {
            playerCar.logs.SetActive(true);
        } else if (taskController.currentTask.trailerType == TrailerType.BigLog) {
            playerCar.barrels.SetActive(true);
        } else if (taskController.currentTask.trailerType == TrailerType.BigOil) {
            playerCar.oil.SetActive(true);
        }

    }

    /// <summary>
    /// Either branch hides every car view, then shows one. A special-auto task forces the car type
    /// and stores it in PlayerData.SelectedCarType. Otherwise the current car from PlayerData is
    /// used, and every car's controller and particle objects are also disabled. cars.First throws
    /// if no car matches the type.
    /// </summary>
    void ChooseCar() {
        if (taskController.currentTask.isSpecialAuto) {
            foreach (CarView car in cars) {
                car.view.SetActive(false);
            }
        PlayerData.SelectedCarType = taskController.currentTask.specialAuto;
        playerCar = cars.First(car => car.type == PlayerData.SelectedCarType);
        } else {
            foreach (CarView car in cars) {
                car.view.SetActive(false);
                car.view.GetComponent<RCCCarControllerV2>().enabled = false;
                var vfx = car.view.GetComponentsInChildren<ParticleSystem>();
                foreach (var v in vfx) {
                v.gameObject.SetActive(false);
                }
            }
            playerCar = cars.First(car => car.type == PlayerData.instance.GetCurrentCar().type);
        }

        // The chosen car gets its view, controller and particle objects switched back on after the
        // loop above turned them off.
        playerCar.view.SetActive(true);
        playerCar.view.GetComponent<RCCCarControllerV2>().enabled = true;
        if (taskController.currentTask.night) {
            playerCar.GetComponent<RCCCarControllerV2>().headLightsOn = true;
        }

        var playerVfx = playerCar.view.GetComponentsInChildren<ParticleSystem>();
        foreach (var v in playerVfx) {
            v.transform.gameObject.SetActive(true);
        }

        // Find returns null if the car has no DirtParticles child. The loop stops one short of
        // childCount, so with 4 children only indices 0, 1 and 2 are enabled and the last stays as
        // it was.
        var dirtTransform = playerCar.transform.Find("DirtParticles");
        for (int i = 0; i < dirtTransform.childCount - 1; i++)
        {
            dirtTransform.GetChild(i).gameObject.SetActive(true);
        }
        instance.inDirt = false;
        playerTransform = playerCar.transform;
        // Points the follow camera at the chosen car.
        FindObjectOfType<RCCCarCamera>().playerCar = playerTransform;
        commonGUI.SetActive(true);
        commonCarGUI.SetActive(true);
        // A task start position, when set, overrides where the car sits in the scene.
        if (taskController.currentTask.StartPosition != null) {
            playerTransform.transform.position = taskController.currentTask.StartPosition.position;
            playerTransform.transform.rotation = taskController.currentTask.StartPosition.rotation;
        }
        // GameObject.Find only returns active objects, so both towed vehicles are looked up before
        // being deactivated. Once hidden, they could no longer be found this way.
        EvacuatedUAZ = GameObject.Find("EvacuatedUAZ");
        EvacuatedKAMAZ = GameObject.Find("EvacuatedKAMAZ");
        if (EvacuatedUAZ)
            EvacuatedUAZ.SetActive(false);
        if (EvacuatedKAMAZ)
            EvacuatedKAMAZ.SetActive(false);
        // For a towing task, only the required vehicle is reactivated and joined by its Rigidbody
        // to the player's Evacuator component.
        if (taskController.currentTask.actionRequired == ItemType.TrailerUAZ && EvacuatedUAZ) {
            EvacuatedUAZ.SetActive(true);
            if (instance.playerCar) {
                instance.playerCar.GetComponent<Evacuator>().Join(EvacuatedUAZ.GetComponent<Rigidbody>());
            }
        }
        if (taskController.currentTask.actionRequired == ItemType.TrailerKAMAZ && EvacuatedKAMAZ) {
            Debug.LogFormat("PlayerCar = {0}", instance.playerCar);
            EvacuatedKAMAZ.SetActive(true);
            if (instance.playerCar) {
                instance.playerCar.GetComponent<Evacuator>().Join(EvacuatedKAMAZ.GetComponent<Rigidbody>());
            }
        }
    }

    void CheckTutorialComplition() {
        if (PlayerData.tutorialCompleted == 0 && PlayerData.missionLevel == 1) {
        }
    }

    public void TutorialCompleted() {
        PlayerData.instance.TutorialCompleted();
        PlayerData.instance.SaveData();
    }

    /// <summary>
    /// Teleports the car to the nearest respawn point, leaves it with a small downward velocity and
    /// starts HoldBrakes to keep it still after the jump.
    /// </summary>
    public void RescueButton() {
        Transform t = GetClosestResetPoint();
        playerTransform.position = t.position;
        playerTransform.rotation = t.rotation;
        playerTransform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerTransform.GetComponent<Rigidbody>().velocity = Vector3.down;
        playerCar.view.GetComponent<RCCCarControllerV2>().brakeInput = 100f;
        StartCoroutine(HoldBrakes());
    }

    /// <summary>
    /// For about three seconds of scaled time, it zeroes the body's velocity and applies a large
    /// brake input every frame. This stops physics from carrying leftover motion after the
    /// teleport.
    /// </summary>
    private IEnumerator HoldBrakes() {
        float t = 0;
        while (t < 3) {
            t += Time.deltaTime;
            playerCar.view.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerCar.view.GetComponent<RCCCarControllerV2>().brakeInput = 10000f;
            playerCar.view.GetComponent<RCCCarControllerV2>().Braking();
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Linear scan for the respawn point nearest the player. With an empty resPoints array it
    /// returns null.
    /// </summary>
    private Transform GetClosestResetPoint() {
        Transform closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = playerTransform.position;
        foreach (var point in instance.resPoints) {
            var diff = Vector3.Distance(point.position, position);
            if (diff < distance) {
                closest = point;
                distance = diff;
            }
        }

        return closest;
    }
    /// <summary>
    /// One-shot guard so the reward is paid and the menu shown only once per scene, even if
    /// MissionCompleted fires again.
    /// </summary>
    bool isMenuShown = false;
    public void ShowWinMenu() {
        if (isMenuShown)
            return;
        isMenuShown = true;
        MIBEVO_Show.Instance.ShowNow();
        Pause();
        // The task's reward is added through the task controller, then saved. The same amount is
        // passed to the win menu for display.
        taskController.AddGold(taskController.currentTask.reward);
        
        PlayerData.instance.SaveData();
        foreach (var go in taskController.gameGUI) {
            go.SetActive(false);
        }
        towCarGUI.SetActive(false);
        towGUI.SetActive(false);
        loggingTruckCarGUI.SetActive(false);
        loggingTruckGUI.SetActive(false);
        winMenu.Show(taskController.currentTask.reward);
        instance.commonGUI.SetActive(false);
        PlayerData.instance.SaveData();


    }

    /// <summary>
    /// The buttons are switched from the state before the toggle. Engaging the diff lock also turns
    /// off automatic gearing, and releasing it turns automatic gearing back on.
    /// </summary>
    public void DiffLock() {
        if (instance.diffLock) {
            diffLockOnButton.SetActive(false);
            diffLockOffButton.SetActive(true);
        } else {
            diffLockOnButton.SetActive(true);
            diffLockOffButton.SetActive(false);
        }
        RCCCarControllerV2 playerCarControl = playerTransform.GetComponent<RCCCarControllerV2>();
        if (diffLock) {
            playerCarControl.automaticGear = true;
            playerCarControl.difflock = false;
            diffLock = false;
        } else {
            playerCarControl.automaticGear = false;
            playerCarControl.difflock = true;
            diffLock = true;
        }
    }

    /// <summary>
    /// Toggles low gear by scaling the controller values. Example: torque 400 and max speed 120
    /// become 800 and 60 on engaging, and return to 400 and 120 on releasing. Automatic gearing is
    /// off while low gear is engaged.
    /// </summary>
    public void LowGear() {
        if (instance.lowGear) {
            lowOnButton.SetActive(false);
            lowOffButton.SetActive(true);
        } else {
            lowOnButton.SetActive(true);
            lowOffButton.SetActive(false);
        }
        RCCCarControllerV2 playerCarControl = playerTransform.GetComponent<RCCCarControllerV2>();
        if (lowGear) {
            playerCarControl.automaticGear = true;
            playerCarControl.engineTorque = playerCarControl.engineTorque / 2f;
            playerCarControl.maxspeed = playerCarControl.maxspeed * 2f;
            lowGear = false;
        } else {
            // Drops to the first gear only when not reversing, so a reversing car keeps its gear.
            if (!playerCarControl.reverseGear)
                playerCarControl.currentGear = 0;
            playerCarControl.automaticGear = false;
            playerCarControl.engineTorque = playerCarControl.engineTorque * 2f;
            playerCarControl.maxspeed = playerCarControl.maxspeed / 2f;
            lowGear = true;
        }
    }
    /// <summary>
    /// Hides all in-game GUI, switches camera and, by default, replaces the car with an explosion.
    /// The lose screen appears two seconds later via ShowGameOver.
    /// </summary>
    public void GameOver(string loseMessageString = "", bool isNeedExplosion = true) {
        foreach (var go in taskController.gameGUI) {
            go.SetActive(false);
        }
        towGUI.SetActive(false);
        towCarGUI.SetActive(false);
        loggingTruckCarGUI.SetActive(false);
        loggingTruckGUI.SetActive(false);
        instance.commonGUI.SetActive(false);
        FindObjectOfType<RCCCamManager>().cameraChangeCount = 10;
        FindObjectOfType<RCCCamManager>().ChangeCamera();
        if (isNeedExplosion) {
            playerCar.gameObject.SetActive(false);
            Instantiate(explosionPrefab, playerCar.gameObject.transform.position, playerCar.transform.rotation);
        }
        // An empty message leaves whatever text the lose screen already has.
        if (loseMessageString != string.Empty) {
            loseMessageText.text = loseMessageString;
        }
        // Started by name, so a rename of ShowGameOver would fail only at runtime.
        StartCoroutine("ShowGameOver");
    }

    /// <summary>
    /// Waits two seconds of scaled time, so the world keeps running while the explosion plays, then
    /// pauses and shows the lose screen.
    /// </summary>
    IEnumerator ShowGameOver() {
        yield return new WaitForSeconds(2f);
        Pause();
        Debug.Log("Game Over");
        lose_screen.SetActive(true);
        AudioManager.instance.PlaySound("fail");
        MIBEVO_Show.Instance.ShowNow();
    }
    /// <summary>
    /// Counts unscaled time, so its two-second wait still completes while the game is paused with
    /// timeScale 0.
    /// </summary>
    IEnumerator InvokeAdOnLevelEnded() {
        float timeElapsed = 0f;
        while (timeElapsed < 2f) {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        MIBEVO_Show.Instance.ShowNow();
    }
    public void Pause() {
        Time.timeScale = 0f;
    }

    public void Play() {
        Time.timeScale = 1f;
    }

    public void Restart() {
        Play();
        Loading.LoadLevel("Game");
    }

    public void Menu() {
        Play();
        Loading.LoadLevel("Menu");
    }

    /// <summary>
    /// At mission level 20, or in FreeRide mode, it goes back to the menu. Otherwise it increments
    /// the level, saves it and reloads the game scene.
    /// </summary>
    public void NextLevel() {
        var maxLevel = 20;
        if (PlayerData.missionLevel == maxLevel || PlayerData.GameMode == GameMode.FreeRide) {
            Menu();
            return;
        }

        Play();
        PlayerData.missionLevel++;
        PlayerData.instance.SaveData();
        Loading.LoadLevel("Game");
    }
    public LoadingScreen LodadScreen;

    /// <summary>
    /// Feeds async load progress into the loading screen each frame, then waits two end-of-frame
    /// points before restoring normal time.
    /// </summary>
    private IEnumerator cr_LoadLevel(string scene) {
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        while (!ao.isDone) {
            LodadScreen.value = ao.progress;
            yield return null;
        }
        yield return null;
        ao.allowSceneActivation = true;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Play();
    }
    /// <summary>
    /// Inspector helper that jumps the current mission to the highest level reached and reloads.
    /// </summary>
    [ContextMenu("LoadHigest")]
    public void LoadLast() {
        PlayerData.missionLevel = PlayerData.HighestLevel;
        PlayerData.instance.SaveData();
        Loading.LoadLevel("Game");
    }

    /// <summary>
    /// Wipes every PlayerPrefs key, not only this game's save fields.
    /// </summary>
    [ContextMenu("Delete All Saves")]
    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
        Debug.Log("All Saves Deleted ");
    }

    /// <summary>
    /// Inspector helper that turns off convex on every MeshCollider in the scene.
    /// </summary>
    [ContextMenu("Disable Convex")]
    void DisableConvex() {
        var cons = FindObjectsOfType<MeshCollider>();
        for (int i = 0; i < cons.Length; i++) {
            cons[i].convex = false;
        }
    }

    /// <summary>
    /// Steering modes are 1 for steering wheel, 2 for accelerometer and 3 for neither. Any other
    /// value is still stored but leaves the controller unchanged. A failing save is logged and
    /// otherwise ignored.
    /// </summary>
    public void SetStereringType(int i) {
        PlayerData.steeringType = i;
        RCCCarControllerV2 playerCarControl = instance.playerTransform.GetComponent<RCCCarControllerV2>();
        if (PlayerData.steeringType == 1) {
            playerCarControl.steeringWheelControl = true;
            playerCarControl.useAccelerometerForSteer = false;
        }
        if (PlayerData.steeringType == 2) {
            playerCarControl.steeringWheelControl = false;
            playerCarControl.useAccelerometerForSteer = true;
        }
        if (PlayerData.steeringType == 3) {
            playerCarControl.useAccelerometerForSteer = false;
            playerCarControl.steeringWheelControl = false;
        }
        try {
            PlayerData.instance.SaveData();
        }
        catch (System.Exception) {
            Debug.Log("SaveException");
        }
    }

    /// <summary>
    /// Takes a popup from the pool, shows it at the player's position in white, then moves it 0.2
    /// units up along the player's local axis.
    /// </summary>
    public void Popup(string message) {
        InGamePopup ip = pull.Pop("Popup").GetComponent<InGamePopup>();
        ip.Show(playerTransform.position, Color.white, message, 0f);
        ip.transform.Translate(0f, 0.2f, 0f, playerTransform);
    }
}
