using UnityEngine;

/// <summary>
/// Main menu: the game-mode choice, the story level buttons and the way into the garage.
/// </summary>
public class MenuController : MonoBehaviour
{
    public GameMode SelectedGameMode;
    public CarType carType;

    public GameObject modePanel;
    public GameObject levelsPanel;
    public Transform levelsContainer;
    public ButtonLevel levelButtonTemplate;
    public GarageMenu garage;
    public int levelsCount = 20;

    void Start()
    {
        garage.Init();
    }

    /// <summary>
    /// Story opens the level buttons; Career and FreeRide open the garage with the current car.
    /// </summary>
    public void SelectGameMode(int mode)
    {
        SelectedGameMode = (GameMode)mode;
        PlayerData.GameMode = SelectedGameMode;
        modePanel.SetActive(false);

        if (SelectedGameMode == GameMode.Story)
        {
            levelsPanel.SetActive(true);
            CreateLevelButtons();
        }
        else
        {
            carType = PlayerData.instance.GetCurrentCarType();
            garage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Levels up to PlayerData.HighestLevel are open, the rest locked.
    /// </summary>
    void CreateLevelButtons()
    {
        for (int i = levelsContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(levelsContainer.GetChild(i).gameObject);
        }

        for (int level = 1; level <= levelsCount; level++)
        {
            ButtonLevel button = Instantiate(levelButtonTemplate, levelsContainer);
            button.gameObject.SetActive(true);
            button.Set(level, this);
            button.Open = level <= PlayerData.HighestLevel;
        }
    }

    public void LoadLevel(int level)
    {
        PlayerData.missionLevel = level;
        PlayerData.GameMode = SelectedGameMode;
        PlayerData.instance.SaveData();
        Loading.LoadLevel("Game");
    }
}
