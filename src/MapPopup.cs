/*
 * Drives a map popup. Show projects the player, the object tagged "Finish", the garages and the
 * gas stations through MapCamera into screen points, moves matching UI marks there and turns the
 * camera on. The sibling Popup handles visibility and pausing. Player and Target are looked up in
 * Start, so Show relies on Start having run.
 */
using UnityEngine;

public class MapPopup : MonoBehaviour
{
    private Popup _popup;
    public Camera MapCamera;
    public RectTransform PlayerMark;
    public RectTransform TargetMark;
    public RectTransform[] GarageMarks;
    public RectTransform[] GasStationMarks;
    public Transform Player;
    public Transform Target;
    public Transform[] garages;
    public Transform[] gasStations;
    public Transform MainTerrain;

    private Popup popup
    {
        get
        {
            if (_popup == null)
            {
                _popup = GetComponent<Popup>();
            }
            return _popup;
        }
    }

    void Start()
    {
        if (popup.closeOnAwake)
        {
            Close();
        }
        Player = GameManager.instance.playerTransform;
        Target = GameObject.FindGameObjectWithTag("Finish").transform;
    }

    public void Show()
    {
        popup.Show();

        PlayerMark.anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera, Player.position);
        // The mark turns opposite to the player's yaw: a yaw of 90 degrees gives a Z rotation of
        // -90, a clockwise turn on the map.
        PlayerMark.localEulerAngles = new Vector3(0, 0, -Player.eulerAngles.y);

        TargetMark.anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera, Target.position);

        // GarageMarks and GasStationMarks are indexed through the world arrays, so each needs at
        // least as many entries as its counterpart.
        for (int i = 0; i < garages.Length; i++)
        {
            GarageMarks[i].anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera, garages[i].position);
        }

        for (int i = 0; i < gasStations.Length; i++)
        {
            GasStationMarks[i].anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera, gasStations[i].position);
        }

        MapCamera.enabled = true;
    }

    System.Collections.IEnumerator DisableCamera()
    {
        float timeWait = 0;

        while (timeWait <= 0.5f)
        {
            yield return null;
            timeWait += Time.unscaledDeltaTime;
        }

        MapCamera.enabled = false;
    }

    public void Close()
    {
        popup.Close();
        MapCamera.enabled = false;
    }
}
