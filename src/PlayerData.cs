/*
 * Holds the player's progress and car list in a persistent singleton and saves them between
 * sessions. Awake keeps the first instance across scene loads and loads data. Most progress lives
 * in static fields that callers share without going through the instance. Gold goes to
 * PlayerPrefs, while levels, tutorial flags, cars and fog-of-war bytes go to a BinaryFormatter
 * file under persistentDataPath. That file is read back through a binder that limits which types
 * may be created, and the presence of the GoldCurrent key decides between loading saved data and
 * starting from defaults.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;
    /// <summary>
    /// Appended directly to persistentDataPath, so the leading slash forms the separator.
    /// </summary>
    private string savePath = "/playerDatav0_1.dat";

    public static int playerLevel;
    /// <summary>
    /// Starts at 1 because SetObjActiveOnLevel picks its entry at index missionLevel - 1.
    /// </summary>
    public static int missionLevel = 1;

    public static int highestLevelStory;
    public static int highestLevelCareer;

    public static int  steeringType;
    public static int  tutorialCompleted;
    public static int  tutorialCompletedLogging;
    public static int tutorialCompletedTow;

    public static int menuSteeringChoose;

    public static bool CrosPropmoShowed = false;

    public List<PlayerCar> playerCars;
    public bool[] isCarChoosen;
    public static int currentCar;

    public static CarType SelectedCarType;

    public PlaceOfInterest[] placesOfInterest;
    public Trailer[] trailers;
    public static Action GoldChanged;
    public static Action TutorialComplitedEvent;
    /// <summary>
    /// Stored and restored as raw bytes; nothing in this class interprets them.
    /// </summary>
    public byte[] fogOfWarData;

    [Header("Free Ride Mission Info")]
    public PlaceOfInterest startMissionPlace;
    public PlaceOfInterest endMissionPlace;
    public Trailer missionTrailer;
    public int missionReward;

    [ContextMenu("FillPlaceData")]
    void FillPlaceData()
    {
        // The i-th name is paired with (PlaceType)i, so the order of this array decides which name
        // each enum value gets.
        string[] places = new string[16] { "Lakeshire", "Nordham", "Westwood", "Greendale",
                                           "Sole Peak", "Smallham", "Hamchester", "The Factory",
                                           "Southpaw Sawmill", "Eastwood Sawmill", "Northern Outpost",
                                           "Southern Outpost", "Grim Hallow", "Moorrow", "Danburg", "Glenhill" };

        // Replaces any existing array, dropping whatever other data those entries held.
        placesOfInterest = new PlaceOfInterest[16];
        for (int i = 0; i < placesOfInterest.Length; i++)
        {
            placesOfInterest[i] = new PlaceOfInterest();
            placesOfInterest[i].name = places[i];
            placesOfInterest[i].placeType = (PlaceType)i;
        }
    }

    /// <summary>
    /// In Story mode this reads and writes highestLevelCareer; in every other mode it uses
    /// highestLevelStory.
    /// </summary>
    public static int HighestLevel
    {
        get
        {
            if (GameMode == GameMode.Story)
                return highestLevelCareer;
            return highestLevelStory;
        }
        set
        {
            if (GameMode == GameMode.Story)
                highestLevelCareer = value;
            else
                highestLevelStory = value;
        }
    }

    /// <summary>
    /// Defaults to the enum's zero value until some caller sets it.
    /// </summary>
    public static GameMode GameMode { get; set; }

    static int gold;
    /// <summary>
    /// The setter raises GoldChanged on every assignment, even when the value is unchanged; loading
    /// writes the field gold directly, so it raises nothing.
    /// </summary>
    public static int Gold
    {
        get => gold;
        set
        {
            gold = value;
            if(GoldChanged != null)
                GoldChanged();
        }
    }

    /// <summary>
    /// Keys 1 to 10 map to 40 up to 130 in steps of 10; indexing with any other key throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, int> EngineUpgrade = new Dictionary<int, int>()
            {
                { 1, 40 },
                { 2, 50 },
                { 3, 60 },
                { 4, 70 },
                { 5, 80 },
                { 6, 90 },
                { 7, 100 },
                { 8, 110 },
                { 9, 120 },
                { 10, 130 }
            };
    /// <summary>
    /// Same keys and values as EngineUpgrade.
    /// </summary>
    public static Dictionary<int, int> BreaksUpgrade = new Dictionary<int, int>()
            {
                { 1, 40 },
                { 2, 50 },
                { 3, 60 },
                { 4, 70 },
                { 5, 80 },
                { 6, 90 },
                { 7, 100 },
                { 8, 110 },
                { 9, 120 },
                { 10, 130 }
            };
    /// <summary>
    /// Same keys and values as EngineUpgrade.
    /// </summary>
    public static Dictionary<int, int> SteerUpgrade = new Dictionary<int, int>()
            {
                { 1, 40 },
                { 2, 50 },
                { 3, 60 },
                { 4, 70 },
                { 5, 80 },
                { 6, 90 },
                { 7, 100 },
                { 8, 110 },
                { 9, 120 },
                { 10, 130 }
            };

    /// <summary>
    /// Store info about player data such as gold
    /// We use this so we can store info across scene loads
    /// </summary>
    void Awake()
    {
        // Make sure there is only ever one player data object throughout the game
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            // Only the kept instance loads, so a duplicate arriving with a later scene never
            // reloads and overwrites the static values.
            LoadData();
        }
        else if (instance != this)
            Destroy(gameObject);
        
        // Runs for every instance, including a duplicate about to be destroyed, and stops the
        // screen from dimming.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void LoadData()
    {
        // The GoldCurrent key marks an existing save; it is absent on first run and after
        // ClearData.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
        }
        else
        {
            gold = PlayerPrefs.GetInt("GoldCurrent");
            // The file is read only when the key exists; if the key exists but the file is
            // missing, LoadBinaryFile rebuilds the cars and writes a new file.
            LoadBinaryFile();
        }
    }

    void LoadDefault()
    {
        // Debug builds start with 115200 gold and release builds with 0; the field is written
        // directly, so GoldChanged is not raised.
        gold = Debug.isDebugBuild ? 115200 : 0;
        playerLevel = 1;
        highestLevelStory = 1;
        highestLevelCareer = 1;
        // Only tutorialCompleted is reset here; missionLevel, steeringType and the other tutorial
        // flags keep their current static values.
        tutorialCompleted = 0;
        menuSteeringChoose = 1;
        // Nothing is written to disk here; defaults persist only once SaveData runs.
        Initialize();
    }

    public void TutorialCompleted()
    {
        // The guard makes the event fire at most once until the flag is 0 again; the flag reaches
        // disk only on the next SaveData.
        if (tutorialCompleted == 0)
        {
            tutorialCompleted = 1;
            if (TutorialComplitedEvent != null)
                TutorialComplitedEvent();
        }
    }

    public void SaveData()
    {
        // PlayerPrefs are saved before the binary file is written.
        PlayerPrefs.SetInt("GoldCurrent", gold);
        PlayerPrefs.Save();
        SaveToBinaryFile();
    }

    void OnApplicationQuit()
    {
        SaveData();
    }

    public void SetSteeringType(int type)
    {
        steeringType = type;
        // Goes through the static instance rather than this, and persists the change at once.
        instance.SaveData();
    }

    [ContextMenu("Clear")]
    public void ClearData()
    {
        // Removing every key, GoldCurrent included, makes the next LoadData take the default path;
        // only the car list is reset now, and the binary file stays on disk.
        PlayerPrefs.DeleteAll();
        Initialize();
    }

    void SaveToBinaryFile()
    {
        // File.Create truncates any existing save, so the file always holds exactly one GameData.
        using (FileStream file = File.Create(Application.persistentDataPath + savePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // currentCar is always stored as 0; which car is in use is carried by each PlayerCar's
            // current flag in the list.
            GameData gameData = new GameData()
            {
                playerLevel = playerLevel,
                missionLevel = missionLevel,
                highestLevelStory = highestLevelStory,
                highestLevelCareer = highestLevelCareer,
                steeringType = steeringType,
                tutorialCompleted = tutorialCompleted,
                tutorialCompletedLogging = tutorialCompletedLogging,
                tutorialCompletedTow = tutorialCompletedTow,
                menuSteeringChoose = menuSteeringChoose,
                cars = playerCars.ToArray(),
                currentCar = 0,
                fogOfWarData = fogOfWarData
            };
            Debug.Log(missionLevel + "  missionLevel Save");
            bf.Serialize(file, gameData);
        }
    }

    void LoadBinaryFile()
    {
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            using (FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // Any type the binder rejects makes Deserialize throw SerializationException;
                // nothing here catches it, so it reaches LoadData and Awake.
                bf.Binder = new SaveDataBinder();
                // The cast throws InvalidCastException if the file's root object is not GameData.
                GameData gameData = (GameData)bf.Deserialize(file);
                playerLevel = gameData.playerLevel;
                missionLevel = gameData.missionLevel;
                highestLevelStory = gameData.highestLevelStory;
                highestLevelCareer = gameData.highestLevelCareer;
                steeringType = gameData.steeringType;
                tutorialCompleted = gameData.tutorialCompleted;
                tutorialCompletedLogging = gameData.tutorialCompletedLogging;
                tutorialCompletedTow = gameData.tutorialCompletedTow;
                menuSteeringChoose = gameData.menuSteeringChoose;

                // Copies the loaded array into a new list, replacing the existing one.
                playerCars = new List<PlayerCar>(gameData.cars);
                currentCar = gameData.currentCar;
                fogOfWarData = gameData.fogOfWarData;
            }
            Debug.Log(missionLevel + "  missionLevel Load");
        }
        else
        {
            // Key present but file missing: the default car list is rebuilt and written out at
            // once, while the other statics keep their current values.
            Initialize();
            SaveToBinaryFile();
        }
    }

    /// <summary>
    /// Builds the default car list, replacing any existing one; GetCurrentCarType falls back to
    /// TRACK3, the first entry.
    /// </summary>
    void Initialize()
    {
        playerCars = new List<PlayerCar>();
        playerCars.Add(new PlayerCar(CarType.TRACK3, 0, true, true));
        playerCars.Add(new PlayerCar(CarType.TRACK4, 2600, false, false));
        playerCars.Add(new PlayerCar(CarType.TRACK5, 3450, false, false));
        playerCars.Add(new PlayerCar(CarType.TRACK6, 4100, false, false));
        playerCars.Add(new PlayerCar(CarType.TRACK7, 5350, false, false));
        playerCars.Add(new PlayerCar(CarType.TRACK8, 6550, false, false));
        playerCars.Add(new PlayerCar(CarType.Evac, 0, true, false));
        playerCars.Add(new PlayerCar(CarType.Havest, 0, true, false));
    }
    
    public PlayerCar GetCarOfType(CarType type)
    {
        // Returns the first car of that type, or the default value when none matches.
        return playerCars.FirstOrDefault((car) => car.type == type);
    }

    public PlayerCar GetCurrentCar()
    {
        // If more than one car has current set, the earliest in the list wins.
        return playerCars.FirstOrDefault(car => car.current == true);
    }

    public CarType GetCurrentCarType()
    {
        // Same rule as GetCurrentCar, but returns TRACK3 instead of a default when no car is
        // current.
        for (int i = 0; i < playerCars.Count; i++)
        {
            if (playerCars[i].current)
                return playerCars[i].type;
        }
        return CarType.TRACK3;
    }

    // Only lets the save file create the game's own data types
    sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the assembly-qualified name and throws rather than return a type that is
        /// unresolvable or not allowed.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Unexpected type in save file: " + typeName);
            return type;
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; pass only if their element type passes; e.g. List&lt;int&gt;
        /// recurses to int, which is primitive. Dictionary&lt;int,int&gt; fails, because it is
        /// neither a list nor from GameData's assembly.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsAllowed(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string)
                || type.Assembly == typeof(GameData).Assembly;
        }
    }
}
