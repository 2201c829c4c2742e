using System;
using UnityEngine;
using UnityEngine.UI;


namespace VALRABEX.Utilites
{
    /// <summary>
    /// This is class for showing different application quick access buttons.
    /// </summary>
    public class GMSocialButtons : MonoBehaviour
    {
        [HideInInspector]
        public bool active = true;

        #region Urls

        /// <summary>
        /// Ссылка на приложение для iOS
        /// </summary>
        [Tooltip("Ссылка на приложение для iOS")]
        public string ios_identifier;
        /// <summary>
        /// Заголовок приложения
        /// </summary>
        [Tooltip("Заголовок приложения")]
        public string title;
        /// <summary>
        /// Описание приложения
        /// </summary>
        [Tooltip("Описание приложения")]
        public string description;

        #endregion
        #region Button Links
        [Header("Button refs")]
        public Button facebookButton;
        public Button vkButton;
        public Button privacyButton;
        #endregion
        public static GMSocialButtons instance;
        private string bundle;
        private string privacyButtonURL;
        private const string IOS_URL_CONSTANT_PART = "https://itunes.apple.com/ru/app/id";
        private const string ANDROID_URL_CONSTANT_PART = "https://play.google.com/store/apps/details?id=";
        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Start()
        {
            // Read first, because every URL builder below uses it.
            bundle = Application.identifier;

            active = true; //check for quick access
            
            // setup buttons actions
            SetUpButton(privacyButton, GetPrivacyURL());
            // URLs are built once here. Each listener keeps its string, so later title or
            // description edits are not picked up.
            SetUpButton(facebookButton, GetFacebookURL());
            SetUpButton(vkButton, GetVkURL());
        }

        /// <summary>
        /// Binds action to button
        /// </summary>
        private void SetUpButton(Button button, string url)
        {
            //initialize onClick on buttons
            button.onClick.AddListener(
                delegate
                {
                    Application.OpenURL(url); //open url from button
                }
                );
        }
        /// <summary>
        /// Generates URL for VK application promotion
        /// </summary>

        string GetVkURL()
        {
            string url = "http://vkontakte.ru/share.php?"; //set default sharing path

            // The VK share always links to the Google Play page.
            url += "url=https://play.google.com/store/apps/details?id=" + bundle;

            if (!string.IsNullOrEmpty(title))
            {
                url += "&title=" + Uri.EscapeDataString(title);
            }

            if (!string.IsNullOrEmpty(description))
            {
                url += "&description=" + Uri.EscapeDataString(description);
            }

            return url; //returns resulting url
        }

        /// <summary>
        /// Generates URL for Facebook application promotion
        /// </summary>
        string GetFacebookURL()
        {
            // Shares the Google Play page for this identifier.
            string url = "http://m.facebook.com/sharer.php?u="; //set default sharing path

            //attach current application download launch path
            url += ANDROID_URL_CONSTANT_PART + bundle;
            return url; //returns resulting url
        }
        string GetPrivacyURL()
        {
            // The first ten characters name the account; a shorter identifier is compared whole.
            string packageName_start = bundle.Substring(0, Math.Min(10, bundle.Length));
            // conditional different privacy policy on bundltID
            if (packageName_start.Equals("com.gamema"))
            {
                return "http://studio-one.example/privacy/";
            }
            else if (packageName_start.Equals("com.wildan"))
            {
                return "http://studio-two.example/privacy/";
            }
            else if (packageName_start.Equals("com.blocky"))
            {
                return "http://studio-three.example/privacy/";
            }
            else if (packageName_start.Equals("com.games3"))
            {
                return "http://studio-four.example/privacy/";
            }
            else if (packageName_start.Equals("com.jackpo"))
            {
                return "http://studio-five.example/privacy/";
            }
            else if (packageName_start.Equals("com.person"))
            {
                return "http://studio-four.example/privacy/";
            }
            else if (packageName_start.Equals("com.pocket"))
            {
                return "http://studio-six.example/privacy/";
            }
            else if (packageName_start.Equals("com.mypock"))
            {
                return "http://studio-six.example/privacy/";
            }

            // default for debug
            else
            {
                Debug.LogWarning("VelneTix.Utilites.GMSocialButtons: Unknown account");
                // Unknown prefixes log a warning and return an empty URL.
                return string.Empty;
            }
        }
    }
}
