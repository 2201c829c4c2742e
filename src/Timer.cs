/*
 * Mission countdown. On Start it reads the current task and, if the task is timed, shows the clock
 * and counts down once per second in a coroutine. When the clock reaches zero it ends the game
 * unless MissionCompleted has fired by then. Time can be added while the clock runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public event System.Action TimeRunOut;
    public Text timerText;
    public GameObject timerObj;

    public float residualTime;
    public bool timerActive;

    public int[] levels;
    public float[] time;
    bool missionComplete;

    void Start()
    {
        timerText.gameObject.SetActive(false);
        timerObj.SetActive(false);
        timerActive = false;
        // Requires TaskController.currentTask to be set before this Start runs.
        if (GameManager.instance.taskController.currentTask.isOnTimer)
        {
            timerText.gameObject.SetActive(true);
            timerObj.SetActive(true);
            timerActive = true;

            TimeRunOut += OnTimeRunOut;
            StartCountDown(GameManager.instance.taskController.currentTask.time);
        }

        // Subscribed in all cases so a completed mission is remembered even if a timer starts
        // later through StartTimer.
        GameManager.instance.taskController.MissionCompleted += PlayerCompletedMission;
    }

    public void StartTimer(int timeRunOut)
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(true);
        timerActive = true;

        TimeRunOut += OnTimeRunOut;
        StartCountDown(timeRunOut);
    }

    public void StopTimer()
    {
        timerText.gameObject.SetActive(true);
        timerObj.SetActive(false);
        timerActive = false;
    }

    void PlayerCompletedMission()
    {
        missionComplete = true;
    }

    void OnTimeRunOut()
    {
        if(!missionComplete)
            GameManager.instance.GameOver(string.Empty, true);
        else gameObject.SetActive(false);
    }

    public void StartCountDown(float seconds)
    {
        residualTime       = seconds;
        var timeSpan       = System.TimeSpan.FromSeconds(residualTime);
        // Shows minutes and seconds of the span, e.g. 75 seconds displays as 01:15.
        timerText.text     = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        while (residualTime > 0)
        {
            // Clearing timerActive, as StopTimer does, ends the loop at its next check without
            // raising TimeRunOut.
            if(timerActive)
            {
                yield return new WaitForSeconds(1);
                residualTime--;
                UpdateText();
            }
            else
                yield break;
        }
        // With a fractional start such as 2.5, the value goes 1.5, 0.5, -0.5, then the loop exits
        // and the event fires.
        if (residualTime <= 0) TimeRunOut();
    }

    void UpdateText()
    {
        // Clamped so a fractional or overshot value displays as 00:00 instead of a negative time.
        if (residualTime < 0)
            residualTime = 0;

        var timeSpan   = System.TimeSpan.FromSeconds(residualTime);
        timerText.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
    }

    public void AddTime(float amountOfTime)
    {
        // Takes effect while CountDown is running, because the loop rereads residualTime on every
        // pass.
        residualTime += amountOfTime;
    }
}
