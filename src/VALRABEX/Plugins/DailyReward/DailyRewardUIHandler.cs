/*
 * Controls the daily reward popup: stars for the streak days, the reward subtitle and amount, the
 * claim and close buttons, and debug-only buttons that reset the state or shift
 * DailyRewardScript.now. It reads and writes reward state only through DailyRewardScript. Closing
 * the panel is what grants the reward, through ApplyReward; the claim button only reopens the
 * panel when a reward is available. DailyRewardScript.Awake normally assigns the static instance;
 * otherwise it is found in the scene on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardUIHandler : MonoBehaviour
    {
        /// <summary>
        /// Панель всплывающего окна с указанием награды.
        /// </summary>
        [Header("Главная панель")]
        public GameObject panel;
        /// <summary>
        /// Дебаг панель с кнопками.
        /// </summary>
        [Header("Проверочная панель")]
        public GameObject debugPanel;
        /// <summary>
        /// Аудиоисточник для проигрывания.
        /// </summary>
        [Header("Звук")]
        public AudioSource audioSource;
        /// <summary>
        /// Ссылки на звездочки
        /// </summary>
        [Header("Звезды")]
        public Image[] stars;

        /// <summary>
        /// Заголовок с выводимым сообщением
        /// </summary>
        [Header("Заголовки")]
        public Text SubTitle;
        public Text DailyCount;
        /// <summary>
        /// Выводимое субтитрами на экран.
        /// </summary>
        [Header("")]
        [Tooltip("В {0} подставится цифровое значение")]
        public string subTitleValue = "CONGRATULATIONS, TODAY YOU HAVE WON {0}!";

        /// <summary>
        /// Сделано для упрощения доступа в любой части игры.
        /// </summary>
        private static DailyRewardUIHandler _instance;
        /// <summary>
        /// The lazy scene search runs only while nothing is assigned, so a handler set by
        /// DailyRewardScript takes precedence.
        /// </summary>
        public static DailyRewardUIHandler instance {
            get {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DailyRewardUIHandler>();
                }
                return _instance;
            }
            set {
                _instance = value;
            }
        }


        /// <summary>
        /// Количество дней награды. В DailyRewardScript перезапишется.
        /// </summary>
        [HideInInspector]
        public int countDay = 1;
        /// <summary>
        /// Index bound used by SetStars when it shows or hides a star's parent holder.
        /// </summary>
        public int countDayMax = 7;
       
        void Start()
        {
            // Reads the stored streak day, which the getter wraps back to 1 once it passes 7.
            countDay = DailyRewardScript.rewardDaysCount;
            UpdateUI();
        }

        public void UpdateUI()
        {
            UpdateUI(countDay);
        }

        /// <summary>
        /// SubTitle is optional; without it neither the subtitle nor DailyCount is updated.
        /// </summary>
        public void UpdateUI(int day)
        {
            SetStars(day);
            if (SubTitle)
            {
                SetReward(day);
            }
        }


        /// <summary>
        /// Нажатие кнопки клайма.
        /// </summary>
        public void OnClaimClick()
        {
            if (DailyRewardScript.instance.CheckDailyReward())
            {
                SetActive(true);
                UpdateUI(DailyRewardScript.rewardDaysCount);
            }
        }

        public void OnCloseClick()
        {
            // Grants the reward, provided CheckDailyReward still passes, before hiding, so every
            // close of the panel is an attempt to claim.
            DailyRewardScript.instance.ApplyReward();
            SetActive(false);
        }

        /// <summary>
        /// Устанавливает количество наград.
        /// </summary>
        public void SetStars(int count)
        {
            
            // With count 3 and seven stars, stars 0 to 2 are enabled and 3 to 6 are disabled. An
            // earned star's holder is shown only if its index is below countDayMax, and an
            // unearned star's holder is hidden only if its index is above countDayMax, so with 7
            // the holders from index 8 up are the ones hidden.
            for (int i = 0; i < stars.Length; i++)
            {
                if (i < count)
                {
                    stars[i].enabled = true;

                    // показываем
                    if (i < countDayMax)
                    {
                        stars[i].transform.parent.gameObject.SetActive(true);
                    }
                }
                else
                {
                    stars[i].enabled = false;
                    // прячем
                    if (i > countDayMax)
                    {
                        stars[i].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
        }
        // обновляем субтитры
        public void SetReward(int day)
        {
            // GetRewardCount clamps the day into the week table: day 1 gives the first entry (100
            // by default), and day 9 gives the last one.
            int sumMoney = DailyRewardScript.instance.GetRewardCount(day);
            // The amount replaces {0} in subTitleValue.
            SubTitle.text = string.Format(subTitleValue, sumMoney);
            DailyCount.text = sumMoney.ToString();
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                panel.SetActive(active);
                // играем музыку
                audioSource.Play();
            }
            else
            {
                panel.SetActive(active);
            }
        }

        // работа с кнопками если включен отладочный режим
        public void OnClearPrefs()
        {
            // Clears every Unity PlayerPrefs key, in debug builds only.
            if (Debug.isDebugBuild)
            {
                PlayerPrefs.DeleteAll();
            }
        }
        /// <summary>
        /// Перезапускает информацию для возможности получения награды.
        /// </summary>
        public void OnResetClick()
        {
            if (Debug.isDebugBuild)
            {
                // Makes a reward claimable again: with the last claim set to today and the claimed
                // flag cleared, CheckDailyReward takes its same-day, unclaimed branch, as long as
                // now is still today.
                DailyRewardScript.lastDailyReward = DateTime.Today;
                DailyRewardScript.isDailyRewardClaimed = false;
                UpdateUI();
            }
        }

        /// <summary>
        /// Добавляет день.
        /// </summary>
        public void OnAddDayClick()
        {
            if (Debug.isDebugBuild)
            {
                // Shifts the simulated date, not the clock; one added day after a claim makes the
                // difference exactly 1 day, so the streak continues.
                DailyRewardScript.instance.now = DailyRewardScript.instance.now.AddDays(1);
                UpdateUI();
            }
        }

        public void OnAddHourClick()
        {
            if (Debug.isDebugBuild)
            {
                // An hour gives a fractional day count: one hour after a claim (about 0.04 days)
                // is neither exactly 1 nor 0 or less, so CheckDailyReward resets the streak to day
                // 1.
                DailyRewardScript.instance.now = DailyRewardScript.instance.now.AddHours(1);
                UpdateUI();
            }
        }
    }
}
