// Stand-in for Unity's UI module (UnityEngine.UI): the text and slider widgets the scripts use.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
