/*
 * Wires a button that toggles the player vehicle between automatic forward driving and reverse
 * gear, mirroring the choice on a two-position scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowGear : MonoBehaviour
{
    public Scrollbar gearBoxScrollbar;
    public Button gearBoxButton;
    private RCCCarControllerV2 rcc; 

    private void Start()
    {
        rcc = GameManager.instance.playerTransform.GetComponent<RCCCarControllerV2>();
        gearBoxButton.onClick.RemoveAllListeners();
        gearBoxButton.onClick.AddListener(() =>
        {
            // Toggling works only below gear 5; a scrollbar at 0.4 rounds to 0, flips to 1 and
            // selects reverse.
            if (rcc.currentGear < 5)
            {
                gearBoxScrollbar.value = Mathf.RoundToInt(gearBoxScrollbar.value) == 0 ? 1 : 0;
                ChangeGear(gearBoxScrollbar.value);
            }
        });
    }

    private void ChangeGear(float val)
    {
        int val1 = Mathf.RoundToInt(val);
        Debug.Log(val1);

        // 0 hands gear choice to the automatic box; 1 forces manual gear 1 with reverse set.
        if (val1 == 0)
        {
            gearBoxScrollbar.value = 0;
            rcc.changingGear = false;
            rcc.automaticGear = true;
            rcc.reverseGear = false;
        }
        else
        {
            gearBoxScrollbar.value = 1;
            rcc.changingGear = false;
            rcc.automaticGear = false;
            rcc.currentGear = 1;
            rcc.reverseGear = true;
        }
    }
}
