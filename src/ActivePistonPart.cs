/// <summary>
/// Stretches a two-point line renderer between two transforms whenever Update is called, and does
/// nothing that call if the line or either transform is unset.
/// </summary>
[System.Serializable]
public class ActivePistonPart
{
    public UnityEngine.LineRenderer line;

    public UnityEngine.Transform pos1;
    public UnityEngine.Transform pos2;
    public void Update()
    {
        if (line && pos1 && pos2)
        {
            UnityEngine.Vector3[] rend = new UnityEngine.Vector3[2];
            rend[0] = pos1.position;
            rend[1] = pos2.position;

            line.SetPositions(rend);

        }
    }
}
