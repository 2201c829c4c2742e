public enum PointType
{
    Garage,
    Village,
    Sawmill,
    Factory,
    GasStation,
    Forest,
    Farm,
    Lake,
    Port,
    Mine,
    Outpost
}
