using UnityEngine;
using System;
using VALRABEX.Utils;

namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardScript : MonoBehaviour
    {
        public int money
        {
            get
            {
                return PlayerPrefsEx.GetInt("money", 0);
            }
            set
            {
                PlayerPrefsEx.SetInt("money", value);
            }
        }

        public static DateTime lastDailyReward
        {
            get
            {
                // When no date has been saved yet, the gap is zero days, so a first run with
                // nothing claimed offers day 1.
                return PlayerPrefsEx.GetDateTime("CheckDailyReward", DateTime.Today);
            }
            set
            {
                PlayerPrefsEx.SetDateTime("CheckDailyReward", value);
            }
        }
        public static DateTime nextDailyReward
        {
            get
            {
                // The next reward falls one calendar day after the last claim, measured against
                // the real clock.
                return lastDailyReward.AddDays(1);
            }
        }
        public static DateTime nextCountdownStart
        {
            get
            {
                return PlayerPrefsEx.GetDateTime("nextCountdownStart", DateTime.Now);
            }
            set
            {
                PlayerPrefsEx.SetDateTime("nextCountdownStart", value);
            }
        }
        public static int rewardDaysCount
        {
            get
            {
                int result = PlayerPrefsEx.GetInt("CheckDailyRewardDays", 1);
                // A stored day above 7 reads back as 1. Claiming day 7 saves 8, so the week starts
                // over.
                if (result > 7) result = 1; // ограничение в 7 дней
                return result;
            }
            set
            {
                PlayerPrefsEx.SetInt("CheckDailyRewardDays", value);
            }
        }
        public static bool isDailyRewardClaimed
        {
            get
            {
                return PlayerPrefsEx.GetBool("IsDailyRewardClaimed", false);
            }
            set
            {
                PlayerPrefsEx.SetBool("IsDailyRewardClaimed", value);
            }
        }
        /// <summary>
        /// Сделано для упрощения доступа в любой части игры.
        /// </summary>
        private static DailyRewardScript _instance;
        /// <summary>
        /// Found lazily in the scene. Stays null when the scene has no such component.
        /// </summary>
        public static DailyRewardScript instance {
            get {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DailyRewardScript>();
                }
                return _instance;
            }
        }
        // Награды по дням в порядке следования. Всего 7 дней.
        public int[] dailyRewardWeek = new int[] { 100, 200, 300, 400, 500, 600, 700 };
        // При запуске проверять, можно ли получить награду, и выводить всплывающее окно.
        public bool showAtStart = true;
        // Показать панель с тестовыми кнопками (только в отладочной сборке)
        public bool showDebugPanel;
        public DailyRewardUIHandler dailyRewardUIHandler;

        /// <summary>
        /// Holds the result of the latest CheckDailyReward.
        /// </summary>
        public static bool isDailyRewardAvaliable;

        public DateTime now;

        private DateTime NextClaimDay;

        private void Awake()
        {
            // Date only, at midnight, so day gaps come out whole. The debug buttons shift this
            // value rather than the saved dates.
            now = DateTime.Today;

            if (dailyRewardUIHandler!= null)
            { 
            // An inspector reference replaces the handler's own scene lookup.
            DailyRewardUIHandler.instance = dailyRewardUIHandler;
            }
        }

        private void Start()
        {

            if (showAtStart)
            {
                CheckAndShow();
            }

            if (Debug.isDebugBuild && showDebugPanel) {
                // The debug panel is shown only in development builds.
                DailyRewardUIHandler.instance.debugPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Проверяет можно ли получить награду, выводит всплывающее окно и обновляет его.
        /// </summary>
        public void CheckAndShow()
        {
            if (CheckDailyReward())
            {
                DailyRewardUIHandler.instance.SetActive(true);
                // сразу обновляем статистику
                DailyRewardUIHandler.instance.UpdateUI(rewardDaysCount);
            }
        }

        public bool CheckDailyReward()
        {
            DateTime lastDailyRewardValue = lastDailyReward;
            // When both dates are midnights, TotalDays is whole. For example, a claim yesterday
            // gives exactly 1.
            TimeSpan differenceTime = now - lastDailyRewardValue;
            int rewardDaysCountValue = rewardDaysCount;
            bool isDailyRewardClaimedValue = isDailyRewardClaimed;

            // проверяем не прошел ли только день, с момента получения награды
            if (
                (differenceTime.TotalDays == 1)
                    &&
                (isDailyRewardClaimedValue)
                )
            {
                // Exactly one day after a claim, the next streak day opens. The claimed flag stays
                // saved until the claim, so a restart that day still continues the streak.
                isDailyRewardAvaliable = true;
            }
            else if (differenceTime.TotalDays <= 0)
            {
                // Same day, or the clock moved back: the reward stays available only until it is
                // claimed.
                if (!isDailyRewardClaimedValue)
                {
                    isDailyRewardAvaliable = true;
                }
                else
                {
                    isDailyRewardAvaliable = false;
                }

            }
            else
            {
                // Any other gap restarts the streak at day 1. Examples are 2 days, 1 day with
                // nothing claimed, or a fractional gap.
                rewardDaysCountValue = 1;
                rewardDaysCount = rewardDaysCountValue;
                isDailyRewardAvaliable = true;
            }
            return isDailyRewardAvaliable;
        }

        /// <summary>
        /// Credits the current day's coins, then advances the streak, records now as the claim date
        /// and marks it claimed.
        /// </summary>
        public void ApplyReward()
        {
            int currentDay = rewardDaysCount;

            /// Еще раз проверяем дату, это не обязательно, просто страховка
            /// по логике кнопка очистки награды неактивна
            /// активируется = CheckDailyReward это определяет
            if (CheckDailyReward())
            {
                // Добавим монеты
                AddMoney(GetRewardCount(currentDay));
                /// прибавляем день наград
                currentDay++;
                /// сохраняем значение последней награды
                lastDailyReward = now;
                /// сохраняем день наград
                rewardDaysCount = currentDay;
                /// отмечаем, что награда получена
                isDailyRewardClaimed = true;
            }
        }


        /// <summary>
        /// Добавляем монеты
        /// </summary>
        public void AddMoney(int count)
        {
            money += count;
            PlayerData.Gold += count;
            Debug.Log("Добавлено " + count + " монет");
        }

        /// <summary>
        /// Возвращает количество монет на dayCount, день начисления
        /// </summary>
        public int GetRewardCount(int day)
        {
            // Out-of-range days are clamped. Day 1 gives 100, day 0 also gives 100, and day 9
            // gives 700.
            return dailyRewardWeek[Mathf.Clamp(day - 1, 0, dailyRewardWeek.Length - 1)];
        }

        public static bool IsRewardAvailable()
        {
            // Меньше либо равно нулю, награда доступна для получения
            return GetTimeToReward().TotalSeconds <= 0;
        }
        /// <summary>
        /// Выдаем информацию на потом.
        /// </summary>
        public static bool IsCountingDown()
        {
            // Значит обратный отчет уже запущен => time < 0
            // => наступит день следующего вознаграждения, но nextCountdownStart
            // установлен раньше, поэтому обратный отчет уже был запущен.
            return (GetTimeToReward().TotalSeconds > 0 && GetTimeToCountdown().TotalSeconds <= 0);
        }

        /// <summary>
        /// Uses DateTime.Now, not now, so debug day shifts do not move it. Claimed today, at 18:00
        /// this returns 6 hours.
        /// </summary>
        public static TimeSpan GetTimeToReward()
        {
            return nextDailyReward.Subtract(DateTime.Now);
        }

        public static TimeSpan GetTimeToCountdown()
        {
            return nextCountdownStart.Subtract(DateTime.Now);
        }

    }
}
