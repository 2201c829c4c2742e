using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using VALRABEX.Utilites;
using static Kit;

/// <summary>
/// The "Menu" scene: game mode, story levels, garage, job board, daily reward, ads, social
/// buttons, cross-promo banner and the loading screen.
/// </summary>
static class MenuScene
{
    public static void Build()
    {
        Scenes.PlayerData();
        Scenes.Audio();
        Scenes.EventSystem();
        Obj("MIBEVO_Init").Add<MIBEVO_Init>();
        Scenes.Ads();
        Banner();

        var canvas = Ui("Canvas", null);
        canvas.Add<Canvas>();
        var c = canvas.transform;
        var menu = Obj("MenuController").Add<MenuController>();

        var main = Ui("MainMenu", c).transform;
        var modes = Ui("ModePanel", c);
        menu.modePanel = modes;
        Btn("Story", modes.transform, () => menu.SelectGameMode((int)GameMode.Story));
        Btn("Career", modes.transform, () => menu.SelectGameMode((int)GameMode.Career));
        Btn("FreeRide", modes.transform, () => menu.SelectGameMode((int)GameMode.FreeRide));

        var levels = Ui("LevelsPanel", c, false);
        menu.levelsPanel = levels;
        menu.levelsContainer = Ui("Levels", levels.transform).transform;
        var template = Btn("LevelButton", levels.transform, null, false);
        Txt("Level", template.transform, "1");
        var level = template.gameObject.Add<ButtonLevel>();
        level.OpenLevel = Sprite("LevelOpen");
        level.ClosedLevel = Sprite("LevelClosed");
        menu.levelButtonTemplate = level;
        Btn("LevelsBack", levels.transform, () => { levels.SetActive(false); modes.SetActive(true); });

        var garage = Garage(c, modes);
        menu.garage = garage;
        var choose = ChooseMission(c, garage.gameObject);
        garage.ChooseMissionGO = choose;

        var loading = Obj("Loading", c).Add<Loading>();
        loading.Back = Ui("LoadingBack", loading.transform, false);
        loading.Progress = Bar("Progress", loading.Back.transform, 0f);

        var reward = DailyReward(c);
        Btn("DailyReward", main, reward.OnClaimClick);
        var day = Txt("RewardDay", main).gameObject.Add<DailyRewardText>();
        day.currentType = DailyRewardText.InfoType.rewardDaysCount;

        var social = Ui("Social", main).Add<GMSocialButtons>();
        social.title = "Offroad Truck Driver";
        social.description = "Logs, barrels and tow jobs in the valley";
        social.ios_identifier = "1234567890";
        social.facebookButton = Btn("Facebook", social.transform, null);
        social.vkButton = Btn("VK", social.transform, null);
        social.privacyButton = Btn("Privacy", social.transform, null);
    }

    /// <summary>Cross-promo banner on its own canvas, hidden until a banner has loaded.</summary>
    static void Banner()
    {
        var promo = Ui("CrossPromo", null);
        promo.Add<Canvas>().enabled = false;
        var go = Ui("Banner", promo.transform);
        var banner = go.Add<CrossPromoBanner>();
        banner.uiBannerImg = go.Add<Image>();
        banner.bannerServerURL = Environment.GetEnvironmentVariable("CROSSPROMO_URL") ?? string.Empty;
        banner.showOnStart = true;
        banner.delay = 1f;
        banner.removeThisApp = true;
        go.Add<Button>().onClick.AddListener(banner.BtnBanner);
    }

    static GarageMenu Garage(Transform c, GameObject modes)
    {
        var go = Ui("Garage", c, false);
        var t = go.transform;
        var garage = go.Add<GarageMenu>();
        garage.GarageCars = Obj("GarageCars", t).transform;
        foreach (CarType type in Enum.GetValues(typeof(CarType)))
        {
            var car = Obj(type.ToString(), garage.GarageCars);
            var view = car.Add<CarView>();
            view.type = type;
            view.view = car;
        }
        garage.SpeedList = new List<float> { 110, 120, 130, 140, 150, 160, 100, 80 };
        garage.KList = new List<float> { 60, 65, 70, 75, 80, 90, 70, 60 };
        garage.CostList = new List<int> { 40, 45, 50, 55, 60, 70, 50, 45 };

        garage.MoneyText = Txt("GarageMoney", t);
        garage.buyObject = Ui("BuyPanel", t);
        Btn("Buy", garage.buyObject.transform, garage.ClickButtonBuy);
        garage.CostText = Txt("Cost", garage.buyObject.transform);
        garage.buyTextObject = Txt("BuyText", t, "BUY THIS TRUCK").gameObject;
        garage.goButton = Btn("Go", t, garage.ClickButtonBuy);

        var upgrades = Ui("UpgradesPanel", t, false);
        garage.upgradesMenuGO = upgrades;
        garage.upgradesButton = Btn("Upgrades", t, () => { upgrades.SetActive(true); garage.UpdateValues(); });
        garage.EngineText = Txt("EngineText", upgrades.transform);
        garage.BreaksText = Txt("BreaksText", upgrades.transform);
        garage.TiresText = Txt("TiresText", upgrades.transform);
        Btn("CloseUpgrades", upgrades.transform, () => upgrades.SetActive(false));

        garage.earnButtonGarage = Btn("Earn", t, null);
        var earn = garage.earnButtonGarage.gameObject.Add<EarnButton>();
        earn.moneyText = garage.MoneyText;
        earn.rewardText = Txt("EarnReward", earn.transform, "+15");

        garage.Prew = Btn("Prew", t, () => garage.Swype(-1)).gameObject;
        garage.Next = Btn("Next", t, () => garage.Swype(1)).gameObject;
        garage.cheatButton = Btn("Cheat", t, garage.ClickButtonCheat).gameObject;
        Btn("GarageBack", t, () => { go.SetActive(false); modes.SetActive(true); });
        return garage;
    }

    /// <summary>The job board: three jobs, each a button with its places and reward.</summary>
    static GameObject ChooseMission(Transform c, GameObject garage)
    {
        var go = Ui("ChooseMission", c, false);
        var board = go.Add<ChooseMission>();
        board.elements = new ChooseMissionUIElement[3];
        for (int i = 0; i < board.elements.Length; i++)
        {
            string n = "Job" + (i + 1);
            var button = Btn(n, go.transform, null);
            var element = button.gameObject.Add<ChooseMissionUIElement>();
            Set(element, "chooseButton", button);
            Set(element, "startPlaceText", Txt(n + "From", button.transform));
            Set(element, "endPlaceText", Txt(n + "To", button.transform));
            Set(element, "rewardText", Txt(n + "Reward", button.transform));
            board.elements[i] = element;
        }
        Btn("ChooseBack", go.transform, () => { go.SetActive(false); garage.SetActive(true); });
        return go;
    }

    static DailyRewardUIHandler DailyReward(Transform c)
    {
        var script = Obj("DailyReward").Add<DailyRewardScript>();
        var go = Ui("DailyRewardUI", c);
        var ui = go.Add<DailyRewardUIHandler>();
        script.dailyRewardUIHandler = ui;
        script.showDebugPanel = true;
        ui.audioSource = go.Add<AudioSource>();
        ui.audioSource.clip = Clip("reward");

        ui.panel = Ui("DailyRewardPanel", go.transform, false);
        var p = ui.panel.transform;
        ui.stars = new Image[7];
        for (int i = 0; i < ui.stars.Length; i++)
            ui.stars[i] = Ui("Star" + (i + 1), Ui("Day" + (i + 1), p).transform).Add<Image>();
        ui.SubTitle = Txt("SubTitle", p);
        ui.DailyCount = Txt("DailyCount", p);
        Btn("Collect", p, ui.OnCloseClick);

        ui.debugPanel = Ui("DailyDebug", go.transform, false);
        var d = ui.debugPanel.transform;
        Btn("ClearPrefs", d, ui.OnClearPrefs);
        Btn("ResetReward", d, ui.OnResetClick);
        Btn("AddDay", d, ui.OnAddDayClick);
        Btn("AddHour", d, ui.OnAddHourClick);
        Txt("TimeToReward", d).gameObject.Add<DailyRewardText>().currentType = DailyRewardText.InfoType.TimeToReward;
        Txt("RewardMoney", d).gameObject.Add<DailyRewardText>().currentType = DailyRewardText.InfoType.Money;
        return ui;
    }
}
