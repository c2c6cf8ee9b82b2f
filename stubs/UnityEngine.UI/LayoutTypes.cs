// Stand-in for UnityEngine.RectOffset, which only the UI layout groups use (move to stubs/UnityEngine if the core gains it).
namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
