/*
 * Shows or hides a popup by toggling its first child, and pauses game time while it is open by
 * setting timeScale to 0 on Show and back to 1 on Close. After every change it renames the object
 * to show the stored Name, the open state and an optional status.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    private GameObject _Back;
    [SerializeField] private string Name;
    private string Status = string.Empty;
    public bool closeOnAwake = false;

    private GameObject Back
    {
        get
        {
            if (_Back == null)
            {
                _Back = transform.GetChild(0).gameObject;
            }
            return _Back;
        }
    }

    public void SetStatus(string status)
    {
        Status = status;
    }

    [ContextMenu("Get Name")]
    private void GetName()
    {
        Name = name;
    }

    public void SetName()
    {
        // Name "Map", open and no status gives "Map [X] " with a trailing space; status "ok" gives
        // Map [X] Status:="ok".
        this.name = string.Format("{0} {1} {2}", Name, Back.activeInHierarchy ? "[X]" : "[ ]", string.IsNullOrEmpty(Status) ? string.Empty : string.Format("Status:=\"{0}\"", Status));
    }

    private void Awake()
    {
        if (closeOnAwake)
        {
            Close();
        }
        else
        {
            Show();
        }
        SetName();
    }
    public virtual void Show()
    {
        Back.SetActive(true);
        Time.timeScale = 0;
        SetName();
    }

    public virtual void Close()
    {
        Back.SetActive(false);
        Time.timeScale = 1;
        SetName();
    }

    void OnValidate()
    {
        SetName();
    }
}
