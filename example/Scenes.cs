using UnityEngine;
using UnityEngine.EventSystems;
using static Kit;

/// <summary>
/// The two scenes the game loads by name, registered with the engine.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Menu", MenuScene.Build);
        EngineHost.RegisterScene("Game", GameScene.Build);
    }

    /// <summary>The save keeper both scenes hold: the places of the job board and the trailers.</summary>
    internal static PlayerData PlayerData()
    {
        var data = Obj("PlayerData").Add<PlayerData>();
        Call(data, "FillPlaceData");
        int[] costs = { 120, 150, 180, 140, 260, 110, 170, 300, 220, 240, 280, 270, 200, 160, 230, 190 };
        for (int i = 0; i < data.placesOfInterest.Length; i++)
            data.placesOfInterest[i].deliveredCost = costs[i];
        data.trailers = new[]
        {
            new Trailer { type = TrailerType.None, deliveredCost = 0 },
            new Trailer { type = TrailerType.SmallLog, deliveredCost = 50 },
            new Trailer { type = TrailerType.BigLog, deliveredCost = 90 },
            new Trailer { type = TrailerType.BigOil, deliveredCost = 130 },
        };
        data.startMissionPlace = new PlaceOfInterest();
        data.endMissionPlace = new PlaceOfInterest();
        data.missionTrailer = new Trailer();
        return data;
    }

    internal static AudioManager Audio()
    {
        var go = Obj("AudioManager");
        var audio = go.Add<AudioManager>();
        audio.source = go.Add<AudioSource>();
        audio.clips = new[] { Clip("win"), Clip("fail"), Clip("hydraulic") };
        return audio;
    }

    internal static void EventSystem() => Obj("EventSystem").Add<EventSystem>();

    /// <summary>The ad shower with its stand-in ad panel.</summary>
    internal static MIBEVO_Show Ads()
    {
        var go = Obj("MIBEVO_Show");
        var ads = go.Add<MIBEVO_Show>();
        ads.show_on_timer = true;
        ads.timer = 240f;
        var canvas = Ui("AdCanvas", go.transform, false);
        canvas.Add<Canvas>();
        Txt("FakeMessageText", canvas.transform);
        Btn("CloseButton", canvas.transform, null);
        return ads;
    }
}
