/*
 * Shows a text message by activating its GameObject, then deactivates it after hideDelay seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoppupMessage : MonoBehaviour
{
    public Text messageText;
    public float hideDelay;

    public void Show(string message)
    {
        gameObject.SetActive(true);
        messageText.text = message;
        // Cancelling any pending hide first makes each new message stay visible for the full
        // delay.
        CancelInvoke("Hide");
        Invoke("Hide", hideDelay);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
