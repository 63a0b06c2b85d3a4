// Stand-in for the game engine (Unity): the plain components that the scripts use, which draw and
// play nothing here.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public bool useWorldSpace = true;
        public Color startColor;
        public Color endColor;
        public float startWidth = 1;
        public float endWidth = 1;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// Play only sets the flag, and nothing ever clears it here, while Unity's read-only
        /// isPlaying turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Material : Object
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        float current;

        public float maxValue = 1;

        /// <summary>Kept within 0..maxValue.</summary>
        public float value
        {
            get { return current; }
            set { current = System.Math.Max(0, System.Math.Min(maxValue, value)); }
        }
    }
}
