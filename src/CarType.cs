public enum CarType
{
    TRACK3,
    TRACK4,
    TRACK5,
    TRACK6,
    TRACK7,
    TRACK8,
    Evac,
    Havest
}
