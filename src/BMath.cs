using UnityEngine;

public static class BMath
{
    /// <summary>
    /// A line y = k * x + b.
    /// </summary>
    public struct KB
    {
        public float k;
        public float b;
    }

    /// <summary>
    /// The line through (x1, y1) and (x2, y2).
    /// </summary>
    public static KB GetKB(float x1, float y1, float x2, float y2)
    {
        KB kb;
        kb.k = (y2 - y1) / (x2 - x1);
        kb.b = y1 - kb.k * x1;
        return kb;
    }

    /// <summary>
    /// The distance between two screen points.
    /// </summary>
    public static float GetDistanceXY(Vector2 a, Vector2 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }
}
