public enum GameMode
{
    Story,
    Career,
    FreeRide
}
