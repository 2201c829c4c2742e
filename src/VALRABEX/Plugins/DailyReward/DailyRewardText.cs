/*
 * Debug text label that writes one value from DailyRewardScript each time its base class calls
 * RunMethod, with currentType choosing the value: coins, the two countdowns, the simulated date,
 * the stored reward dates or the streak day. Money and Now go through DailyRewardScript.instance;
 * the other values come from its static properties.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using VALRABEX.Utils;

namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardText : RunOnState
    {
        public enum InfoType
        {
            Money, TimeToReward, TimeToCountdown,
            Now, lastDailyReward, nextDailyReward, nextCountdownStart, rewardDaysCount
        }

        private Text _text;

        private TimeSpan time;

        public InfoType currentType;

        /// <summary>
        /// Calls base.Awake first so the base setup still runs, then caches the Text on this
        /// object.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            if (_text == null) // Если ссылка не установлена
            {
                _text = GetComponent<Text>(); // Установить ссылку из компонентов.
            }
        }
        /// <summary>
        /// выполняем метод
        /// </summary>
        public override void RunMethod()
        {
            switch (currentType)
            {
                case InfoType.Money:
                    _text.text = string.Format("Money {0}", DailyRewardScript.instance.money.ToString());
                    break;
                case InfoType.TimeToReward:
                    time = DailyRewardScript.GetTimeToReward();
                    // Only Hours, Minutes and Seconds are printed, so whole days are dropped, and
                    // a negative span (a reward already due) prints fields such as -05.
                    _text.text = string.Format("TimeToReward: {0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                    break;
                case InfoType.TimeToCountdown:
                    time = DailyRewardScript.GetTimeToCountdown();
                    _text.text = string.Format("TimeToCountdown: {0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                    break;
                case InfoType.Now:
                    // Shows the script's own now, which the debug add-day and add-hour buttons
                    // move forward, not the system clock.
                    _text.text = string.Format("Now: {0}", DailyRewardScript.instance.now.ToString());
                    break;
                case InfoType.lastDailyReward:
                    _text.text = string.Format("lastDailyReward: {0}", DailyRewardScript.lastDailyReward.ToString());
                    break;
                case InfoType.nextDailyReward:
                    _text.text = string.Format("nextDailyReward: {0}", DailyRewardScript.nextDailyReward.ToString());
                    break;
                case InfoType.nextCountdownStart:
                    _text.text = string.Format("nextCountdownStart: {0}", DailyRewardScript.nextCountdownStart.ToString());
                    break;
                case InfoType.rewardDaysCount:
                    _text.text = string.Format("rewardDaysCount: {0}", DailyRewardScript.rewardDaysCount);
                    break;
            }
        }
    }
}
