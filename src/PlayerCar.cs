/*
 * Serializable record of one car the player can own: its type, price, ownership and current flags,
 * three upgrade levels starting at 1, and two stats.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCar
{
    public CarType type;

    public int engineUpgrade;
    public int brakeUpgrade;
    public int steerUpgrade;
    public int price;
    public bool bought, current;

    public Stat[] stats;

    public PlayerCar(CarType type, int price, bool bought = false, bool current = false)
    {
        this.type = type;
        this.price = price;
        this.bought = bought;

        engineUpgrade = 1;
        brakeUpgrade = 1;
        steerUpgrade = 1;

        this.current = current;

        // Every new car gets a Fuel and a Repair stat, each built with 300 and 300 plus its
        // message text.
        this.stats = new Stat[2];

        // The message is shown when this stat runs out.
        stats[0] = new Stat(StatType.Fuel, 300,300, "Out of Fuel");
        stats[1] = new Stat(StatType.Repair, 300, 300, "Your Truck is Broken");

    }

    /// <summary>
    /// These properties only wrap the public fields, so reading or writing either gives the same
    /// value.
    /// </summary>
    public int EngineUpgrade 
    {
        get { return engineUpgrade; }
        set { engineUpgrade = value; }
    }
    public int BrakeUpgrade
    {
        get { return brakeUpgrade; }
        set { brakeUpgrade = value; }
    }
    public int SteerUpgrade
    {
        get { return steerUpgrade; }
        set { steerUpgrade = value; }
    }
}
