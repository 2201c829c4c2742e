/*
 * Pans the main camera sideways with the arrow keys and passes UI slider and toggle values on to a
 * 2D rain effect.
 */
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class DemoScript2D : MonoBehaviour
    {
        public RainScript2D RainScript;

        private void Start()
        {
        }

        private void Update()
        {
            Vector3 minPos = Camera.main.ViewportToWorldPoint(Vector3.zero);
            Vector3 maxPos = Camera.main.ViewportToWorldPoint(Vector3.one);
            // Pan speed is a tenth of the visible world width per second, so a view 20 units wide
            // moves 2 units per second at any zoom; when both arrows are held, left wins.
            float width = maxPos.x - minPos.x;

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                // move left
                Camera.main.transform.Translate(Time.deltaTime * -(width * 0.1f), 0.0f, 0.0f);
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                // move right
                Camera.main.transform.Translate(Time.deltaTime * (width * 0.1f), 0.0f, 0.0f);
            }
        }

        public void RainSliderChanged(float val)
        {
            RainScript.RainIntensity = val;
        }

        public void CollisionToggleChanged(bool val)
        {
            // -1 sets every layer bit so rain collides with all layers, and 0 clears them so it
            // collides with none.
            RainScript.CollisionMask = (val ? -1 : 0);
        }
    }
}
