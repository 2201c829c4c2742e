/*
 * Debug-build overlay: it lists the current level and game mode. It also offers hotkeys: M opens a
 * mission-number field, Enter jumps to the typed level, and T toggles the Back object.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TestUI : MonoBehaviour
{
    public GameObject Back;
    public Text TestInfo;
    public InputField Mission;
    public List<string> Lines;

    public void Start()
    {
        if (Debug.isDebugBuild)
        {
            TestInfo.gameObject.SetActive(true);

            Lines = new List<string>();
            Add("LEVEL: " + PlayerData.missionLevel);
            Add("REGIME: " + PlayerData.GameMode);
            Show();
        }
    }

    /// <summary>
    /// Creates the list on demand, so Add works even before Start has run.
    /// </summary>
    private void Add(string debugString)
    {
        if (Lines == null)
            Lines = new List<string>();
        Lines.Add(debugString);
    }

    private void Show()
    {
        if (Lines == null)
            return;
        // The text is rebuilt from scratch, one line per entry, each followed by a newline.
        TestInfo.text = string.Empty;
        foreach (string line in Lines)
        {
            TestInfo.text += line + '\n';
        }
    }

    private void Update()
    {
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                Mission.gameObject.SetActive(!Mission.gameObject.activeInHierarchy);
                // On opening, the field is cleared and focused so digits can be typed at once.
                if (Mission.gameObject.activeInHierarchy)
                {
                    Mission.text = string.Empty;
                    Mission.Select();
                }
            }

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (Mission.gameObject.activeInHierarchy)
                {
                    string str      = Mission.text;
                    // Takes the first run of digits, so "lvl 12a" yields 12; with no digits the
                    // value is empty and TryParse fails, leaving everything unchanged.
                    Match match     = Regex.Match(str, @"[0-9]+");
                    Debug.Log(match.Value);
                    int missionLevel = 0;
                    if (int.TryParse(match.Value, out missionLevel))
                    {
                        PlayerData.missionLevel = missionLevel;
                        PlayerData.instance.SaveData();
                        // Level 12 is saved, loaded as array index 11, and the scene restarts.
                        GameManager.instance.taskController.SetMission(missionLevel - 1);
                        GameManager.instance.Restart();
                    }
                    // The field closes after Enter whether or not a number was found.
                    Mission.gameObject.SetActive(false);
                }
            }

            if (Input.GetKeyDown(KeyCode.T))
            {
                Back.SetActive(!Back.activeInHierarchy);
            }
        }
    }
}
