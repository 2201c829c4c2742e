public enum ItemType
{
    Default,
    No,
    LogDelivery,
    BarrelDelivery,
    TrailerUAZ,
    TrailerKAMAZ,
    Evacuate,
    Harvest
}
