/*
 * A 2D demo controller: Update pans the main camera sideways with the arrow keys, and the two
 * public handlers pass UI slider and toggle values straight into the linked RainScript2D.
 */
namespace DigitalRuby.RainMaker
{
    using UnityEngine;

    public class DemoScript2D : MonoBehaviour
    {
        public RainScript2D RainScript;

        private void Start()
        {

        }

        private void Update()
        {
            // The bottom-left and top-right viewport corners in world space give the visible world
            // width, so the pan speed scales with the zoom.
            Vector3 v = Camera.main.ViewportToWorldPoint(Vector3.zero);
            Vector3 w = Camera.main.ViewportToWorldPoint(Vector3.one);
            float width = w.x - v.x;
            // The left arrow wins if both keys are held. The speed is 10% of the visible width per
            // second, so a width of 20 pans 2 units per second.
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                Camera.main.transform.Translate(Time.deltaTime * -(width * 0.1f), 0.0f, 0.0f);
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                Camera.main.transform.Translate(Time.deltaTime * (width * 0.1f), 0.0f, 0.0f);
            }
        }

        public void RainSliderChanged(float val)
        {
            RainScript.RainIntensity = val;
        }

        public void CollisionToggleChanged(bool val)
        {
            // ~0 sets every layer bit, so rain collides with all layers; 0 turns collisions off.
            RainScript.CollisionMask = (val ? ~0 : 0);
        }
    }
}
