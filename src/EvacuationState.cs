public enum EvacuationState
{
    Decoupled,
    Coupled
}
