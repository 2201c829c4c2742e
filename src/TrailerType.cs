public enum TrailerType
{
    None,
    SmallLog,
    BigLog,
    BigOil
}
