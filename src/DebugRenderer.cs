/*
 * Queues lines through Line3d, and on Render3d draws each queued line once with Debug.DrawLine and
 * then empties the queue.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects debug lines and draws them together with Render3d.
/// </summary>
public class DebugRenderer
{
    private struct Line
    {
        public Vector3 from;
        public Vector3 to;
        public Color color;
    }

    private List<Line> mLines = new List<Line>();

    public void Line3d(Vector3 from, Vector3 to, Color color)
    {
        Line line;
        line.from = from;
        line.to = to;
        line.color = color;
        mLines.Add(line);
    }

    public void Render3d()
    {
        foreach (Line line in mLines)
        {
            Debug.DrawLine(line.from, line.to, line.color);
        }
        // Because the list is cleared here, a line is drawn only by the next Render3d; to stay
        // visible it must be added again before each call.
        mLines.Clear();
    }
}
