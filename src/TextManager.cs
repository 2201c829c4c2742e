/*
 * Shows mission text in a UI object, activating it and setting its child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    [SerializeField]
    GameObject textObject;
    Text textMessage;
    // Start is called before the first frame update
    void Start()
    {
        textMessage = textObject.GetComponentInChildren<Text>();
    }

    public void ShowText(string text)
    {
        // Null or empty text leaves the message object in its current state.
        if (string.IsNullOrEmpty(text))
            return;
        textObject.SetActive(true);
        textObject.GetComponentInChildren<Text>().text = text;
    }
}
