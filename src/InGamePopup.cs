using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating message from the MonoPull "Popup" pool; it goes back to the pool after showTime.
/// </summary>
public class InGamePopup : MonoBehaviour
{
    public Text text;
    public float showTime = 1.5f;

    public void Show(Vector3 position, Color color, string message, float delay)
    {
        transform.position = position;
        text.color = color;
        text.text = message;
        StartCoroutine(ReturnToPool(delay + showTime));
    }

    IEnumerator ReturnToPool(float time)
    {
        yield return new WaitForSeconds(time);
        MonoPull.Instance.Return(gameObject, "Popup");
    }
}
