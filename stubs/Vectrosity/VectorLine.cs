// Stand-in for Vectrosity's VectorLine: keeps its points, colour, width and segment lengths; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public string name;
        public List<Vector2> points2;
        public Color color = Color.white;
        public float lineWidth;
        public bool active = true;
        float[] distances = new float[0];

        // Host hook: the line made last, so the host can tell the player what the aiming line shows.
        public static VectorLine Last;

        public VectorLine(string name, List<Vector2> points, float width)
        {
            this.name = name;
            points2 = points ?? new List<Vector2>();
            lineWidth = width;
            SetDistances();
        }

        // Makes a line through the points in the colour.
        public static VectorLine SetLine(Color color, params Vector2[] points)
        {
            VectorLine line = new VectorLine("Line", new List<Vector2>(points), 1f);
            line.SetColor(color);
            line.Draw();
            Last = line;
            return line;
        }

        public void SetColor(Color c) { color = c; }

        // Recomputes the running lengths along the points; GetLength reads the last computed values.
        public void SetDistances()
        {
            distances = new float[points2.Count];
            for (int i = 1; i < points2.Count; i++)
                distances[i] = distances[i - 1] + Vector2.Distance(points2[i - 1], points2[i]);
        }

        public float GetLength() { return distances.Length == 0 ? 0f : distances[distances.Length - 1]; }

        // Rendering is not done here; the points and colour are the line's state.
        public void Draw() { }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null) line.active = false;
            line = null;
        }
    }
}
