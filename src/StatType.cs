public enum StatType
{
    Fuel,
    Repair
}
