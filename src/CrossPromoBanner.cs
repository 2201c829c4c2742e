using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromoBanner : MonoBehaviour
{
    public bool showOnStart;
    public float delay;
    public bool removeThisApp;

    public string bannerServerURL;
    protected string bannerAppURL;

    public Image uiBannerImg;

    public List<CrossGame> tempBase = new List<CrossGame>();

    protected Canvas CanvasBanner { get { return transform.GetComponentInParent<Canvas>(); } }

    void Start()
    {

        CrossPromoBanner[] objs = FindObjectsOfType<CrossPromoBanner>();

        DontDestroyOnLoad(objs[0].transform.parent.gameObject);
        if (objs.Length > 1)
        {
            for (int i = 1; i < objs.Length; i++)
            {
                Destroy(objs[i]);
            }
        }

        if (showOnStart)
            Show();
        else
            this.delay = -1f;
    }



    public void Show()
    {
        StartCoroutine("ShowBanner");
    }

    //1.2
    //Chang Banner LOAD
    IEnumerator ShowBanner()
    {
        string platform = "Default";

#if UNITY_ANDROID
        platform = "android";
#endif

        yield return new WaitForSeconds(delay > 0 ? delay : 0.15f);

        string url = string.Format(bannerServerURL, GetCompanyName(), platform);

        WWW wwwText = new WWW(url);

        yield return wwwText;

        if (wwwText.text == string.Empty)
            yield break;

        Init(wwwText.text);

        if (tempBase.Count == 0)
            yield break;

        int selectId = Random.Range(0, tempBase.Count);

        WWW www = new WWW(tempBase[selectId].img);

        yield return www;

        uiBannerImg.sprite = Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));

        CanvasBanner.enabled = true;

        bannerAppURL = tempBase[selectId].GetUrl();

        if (www.progress > 0)
            //showOnPauseGame
            Time.timeScale = 1f;
    }

    public void BtnBanner()
    {
        Debug.Log("OPEN " + bannerAppURL);
        Application.OpenURL(bannerAppURL);
        CanvasBanner.enabled = false;
        SetTimeNormal();
    }

    public void SetTimeNormal()
    {
        Time.timeScale = 1f;
    }

    //split str
    void Init(string _txtFile)
    {
        tempBase = new List<CrossGame>();

        //delete \r
        string[] lines = _txtFile.Split(new[] { '\r', '\n' });

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i] != string.Empty)
            {
                string[] dates = lines[i].Split(new[] { ';', ',' });

                tempBase.Add(new CrossGame(dates[0], dates[1], dates.Length > 2 ? dates[2] : string.Empty));
            }
        }

        RemoveThis();
    }

    //delete this id from tempbase
    void RemoveThis()
    {
        if (removeThisApp)
        {
            string tempThis = Application.identifier.ToLower();

            for (int i = 0; i < tempBase.Count; i++)
            {
                if (tempBase[i].bundle.Equals(tempThis))
                {
                    tempBase.Remove(tempBase[i]);
                    break;
                }
            }
        }
    }

    //get company from id bundle
    public string GetCompanyName()
    {
        return Application.identifier.Split('.')[1];
    }

    public struct CrossGame
    {
        public string img;

        public string bundle;
        public string iosId;

        public CrossGame(string _img, string _bundle, string _iosId = "")
        {
            img = _img;
            bundle = _bundle;
            iosId = _iosId;
        }

        public string GetUrl()
        {
            return string.Format("market://details?id={0}", bundle);
        }
    }

}
