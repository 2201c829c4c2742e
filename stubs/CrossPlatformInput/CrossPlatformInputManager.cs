// Stand-in for Unity Standard Assets' CrossPlatformInputManager: axes come from the engine's input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }
    }
}
