// Part of the stand-in for the Unity engine (math types): Rect, holding only members the game's scripts call
// (plus xMin, xMax, yMin, yMax, which the stand-in's RectTransform uses).
namespace UnityEngine
{
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_width = width; m_height = height; }

        public float xMin => m_x;
        public float xMax => m_x + m_width;
        public float yMin => m_y;
        public float yMax => m_y + m_height;

        // True when the two rectangles' interiors intersect (touching edges do not count).
        // Sizes are taken as given (a negative width or height makes an empty rectangle).
        public bool Overlaps(Rect other) =>
            other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
    }
}
