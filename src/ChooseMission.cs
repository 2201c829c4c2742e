/*
 * Fills each mission card with two distinct random places, a random trailer and a reward, and on a
 * card's button click copies that card's choice into PlayerData, saves and loads the Game level.
 * Awake gives each card a back-reference and its array index, OnEnable rerolls every card each
 * time the screen is shown, and each card's Start wires its button to Choose with that index.
 */
using UnityEngine;

public class ChooseMission : MonoBehaviour
{
    public ChooseMissionUIElement[] elements;
    private PlaceOfInterest startP;
    private PlaceOfInterest endP;

    void Awake()
    {
        SetData();
    }

    private void SetData()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].chooseMission = this;
            elements[i].id = i;
        }
    }

    private void OnEnable()
    {
        UpdateData();
    }
    private void UpdateData()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            startP = GetRandomPlaceOfInterest();
            // Rerolls the end place until it is a different object from the start, so at least two
            // places of interest are needed for this loop to exit.
            do { endP = GetRandomPlaceOfInterest();} while (startP == endP);
            elements[i].SetPlaces(startP, endP);
            // Integer Random.Range excludes the upper bound and starts at 1, so trailer index 0 is
            // never offered; with 4 trailers the pick is 1, 2 or 3.
            elements[i].SetTrailer(PlayerData.instance.trailers[Random.Range(1, PlayerData.instance.trailers.Length)]);
            elements[i].CalculateReward();
        }
    }
    private PlaceOfInterest GetRandomPlaceOfInterest()
    {
        return PlayerData.instance.placesOfInterest[Random.Range(0, PlayerData.instance.placesOfInterest.Length)];
    }

    public void Choose(int id)
    {
        // The id comes from SetData, so it matches the card's position in elements.
        PlayerData.instance.startMissionPlace = elements[id].GetStartPlace();
        PlayerData.instance.endMissionPlace = elements[id].GetEndPlace();
        PlayerData.instance.missionTrailer = elements[id].GetTrailer();
        PlayerData.instance.missionReward = elements[id].GetReward();
        PlayerData.SelectedCarType = PlayerData.instance.GetCurrentCarType();
        PlayerData.instance.SaveData();

        Loading.LoadLevel("Game");
    }
}

public class ChooseMissionUIElement : MonoBehaviour
{
    [HideInInspector]
    public ChooseMission chooseMission;
    public int id;
    [SerializeField]
    private UnityEngine.UI.Button chooseButton;
    [SerializeField]
    private int reward;
    private Trailer trailer;
    [SerializeField]
    private UnityEngine.UI.Text startPlaceText, endPlaceText, rewardText;
        
    private PlaceOfInterest startPlace, endPlace;

    public void SetPlaces(PlaceOfInterest startPlace, PlaceOfInterest endPlace)
    {
        this.startPlace = startPlace;
        this.endPlace = endPlace;
        startPlaceText.text = startPlace.name;
        endPlaceText.text = endPlace.name;
    }

    public void SetTrailer(Trailer trailer)
    {
        this.trailer = trailer;

    }

    public void CalculateReward()
    {
        // Reward is the destination's delivered cost plus the trailer's, e.g. 100 + 50 = 150;
        // SetPlaces and SetTrailer must run first or endPlace or trailer is null here.
        reward = endPlace.deliveredCost + trailer.deliveredCost;
        rewardText.text = reward.ToString();
    }

    private void Start()
    {
        chooseButton.onClick.AddListener(() =>{chooseMission.Choose(id); });
    }

    public PlaceOfInterest GetStartPlace()
    {
        return startPlace;
    }
    public PlaceOfInterest GetEndPlace()
    {
        return endPlace;
    }
    public Trailer GetTrailer()
    {
        return trailer;
    }
    public int GetReward()
    {
        return reward;
    }

}
