/*
 * Runs a one-second countdown for listed mission levels in Story mode and ends the game if time
 * runs out before the mission is completed. Start matches PlayerData.missionLevel against levels
 * and takes the time at the same index in time. It then shows the UI and starts a coroutine that
 * decrements and redraws the text each second. The task controller's MissionCompleted event sets a
 * flag, which the run-out handler checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryTimer : MonoBehaviour
{
    public Text timerText;
    public GameObject timerObj;
    public float residualTime;
    public bool timerActive;

    public List<int> levels;
    public List<float> time;

    public event System.Action TimeRunOut;
    private bool missionComplete;

    void Start ()
    {
        timerText.gameObject.SetActive(false);
        timerObj.SetActive(false);
        timerActive = false;

        int timerActiveIndex = -1;
        // If a level appears more than once, the last matching index decides which time is used.
        for (int i = 0; i < levels.Count; i++)
        {
            if (PlayerData.missionLevel == levels[i] && PlayerData.GameMode == GameMode.Story)
            {
                timerActiveIndex = i;
                timerText.gameObject.SetActive(true);
                timerObj.SetActive(true);

                timerActive = true;
            }
        }                   

        // With no match, the timer stays hidden and no countdown starts, so TimeRunOut is never
        // raised from Start.
        if (timerActiveIndex != -1)
        {
            TimeRunOut += OnTimeRunOut;
            StartCountDown(time[timerActiveIndex]);         
        }

        // Subscribes even when no timer runs, so completion is recorded either way.
        GameManager.instance.taskController.MissionCompleted += PlayerCompletedMission;
    }

    void PlayerCompletedMission()
    {
        missionComplete = true;
    }

    void OnTimeRunOut()
    {
        if (!missionComplete)
        {
            GameManager.instance.GameOver(string.Empty, true);
        }
        else
        {
            // If the mission was already completed, running out only hides this object.
            gameObject.SetActive(false);
        }
    }

    public void StartCountDown(float seconds)
    {
        residualTime = seconds;

        System.TimeSpan t = System.TimeSpan.FromSeconds(residualTime);
        // 95 seconds shows as "01:35"; only minutes and seconds are shown, so 3700 seconds shows
        // as "01:40".
        timerText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {        
        while (residualTime > 0)
        {           
            yield return new WaitForSeconds(1f);            
            // Subtracts a whole second after each wait: a start of 2.5 goes 1.5, 0.5, -0.5, and
            // the loop then ends with the text clamped to 0.
            residualTime--;
            UpdateText();
        }

        TimeRunOut();
    }

    void UpdateText()
    {        
        if (residualTime < 0) residualTime = 0;

        System.TimeSpan t = System.TimeSpan.FromSeconds(residualTime);

        timerText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }

    public void AddTime(float amountOfTime)
    {
        // Extra time matters only while the coroutine is still looping, and the text reflects it
        // on the next tick.
        residualTime += amountOfTime;
    }
}
