// Stand-in for the RCC (Realistic Car Controller) asset's camera manager: steps through its camera
// modes. Nothing is rendered.
using UnityEngine;

public class RCCCamManager : MonoBehaviour
{
    public int cameraChangeCount;
    public int cameraModes = 4;

    public void ChangeCamera()
    {
        cameraChangeCount++;
        if (cameraChangeCount >= cameraModes)
            cameraChangeCount = 0;
    }
}
