/*
 * Turns a Bezier curve into a textured UI strip. A caller gives Road the curve's end and control
 * points, a width and a length. Road asks DrawRoad to sample the curve at 21 evenly spaced
 * parameter values and offset each sample sideways, then stores the resulting left/right vertex
 * pairs. It then marks itself dirty, so the UI rebuild calls OnPopulateMesh, which turns those
 * pairs into UV-mapped vertices and a triangle strip; the stored length only scales the texture's
 * v coordinate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Road:Image
{
    private float length;
    private List<Vector2> vertices = new List<Vector2>();
    /// <summary>
    /// Road length that maps to one unit of v; OnPopulateMesh multiplies v by length /
    /// shortestLength.
    /// </summary>
    private float shortestLength;

    public Road()
    {
        shortestLength = 176;
    }

    //Draw one BezierRoad
    public void GenerateRoad(Vector2 origin,Vector2 p1,Vector2 destination,float width,float length,Transform parent=null)
    {
        this.length = length;
        this.vertices = DrawRoad.DrawBezierMesh(origin, new Vector2(p1.x,p1.y ), destination,width);
        // Queues a rebuild so OnPopulateMesh runs with the new vertices.
        this.SetAllDirty();
    }
    //Draw one DoubleBezierRoad
    public void GenerateSRoad(Vector2 origin,Vector2 p1,Vector2 destination,float width,float length,Transform parent=null)
    {
        this.length = length;
        // The cubic's two controls sit a quarter of length below and above p1 on y, with opposite
        // x; e.g. p1 (50, 0) and length 400 give (50, -100) and (-50, 100).
        this.vertices = DrawRoad.DrawDoubleBezierMesh(origin, new Vector2(p1.x, p1.y - length / 4), new Vector2(-p1.x, p1.y + length / 4), destination, width);
        this.SetAllDirty();
    }
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        //clear
        vh.Clear();
        for (int i = 0; i < vertices.Count; i++)
        {
            // Even indices are the left edge (u = 0) and odd indices the right (u = 1); an odd
            // vertex uses i - 1 so both vertices of a pair share v. With 42 vertices, v runs from
            // length / 176 at the origin pair (i = 0) down to 0 at the destination pair (i = 40).
            if (i % 2 == 0)
            {
                vh.AddVert(new Vector3(vertices[i].x, vertices[i].y, 0), color,
                new Vector2(0, (vertices.Count - 2 - i) / (vertices.Count - 2.0f) * (length / shortestLength)));
            }
            else
            {
                vh.AddVert(new Vector3(vertices[i].x, vertices[i].y, 0), color,
                new Vector2(1, (vertices.Count - 2 - (i - 1)) / (vertices.Count - 2.0f) * (length / shortestLength)));
            }
        }
        //Triangles
        for (int i = 0; i < vertices.Count - 2; i++)
        {
            // Each triangle takes three consecutive vertices; swapping the last two on odd i keeps
            // every triangle's winding the same along the strip, giving 40 triangles for 42
            // vertices.
            if (i % 2 != 0)
            { vh.AddTriangle(i, i + 2, i + 1); }
            else
            { vh.AddTriangle(i, i + 1, i + 2); }
        }
    }
}
public class PointInfo
{
    public Vector2 position;
    public Vector2 tangentDirection;

    public PointInfo(Vector2 position, Vector2 tangentDirection)
    {
        this.position = position;
        this.tangentDirection = tangentDirection;
    }
}
/// <summary>
/// Samples a Bezier curve into the vertex strip Road draws: for each sample, the left then the
/// right edge point, width apart across the tangent.
/// </summary>
public static class DrawRoad
{
    private const int Segments = 20;

    public static List<Vector2> DrawBezierMesh(Vector2 origin, Vector2 control, Vector2 destination, float width)
    {
        List<PointInfo> points = new List<PointInfo>();
        for (int i = 0; i <= Segments; i++)
        {
            // t goes from 0 to 1 in 20 steps, so each curve yields 21 samples and 42 vertices.
            float t = (float)i / Segments, u = 1 - t;
            // Position is the quadratic Bezier point and the tangent is its derivative; only the
            // tangent's direction is used later.
            points.Add(new PointInfo(u * u * origin + 2 * u * t * control + t * t * destination,
                2 * u * (control - origin) + 2 * t * (destination - control)));
        }
        return ToStrip(points, width);
    }

    public static List<Vector2> DrawDoubleBezierMesh(Vector2 origin, Vector2 control1, Vector2 control2, Vector2 destination, float width)
    {
        List<PointInfo> points = new List<PointInfo>();
        for (int i = 0; i <= Segments; i++)
        {
            float t = (float)i / Segments, u = 1 - t;
            points.Add(new PointInfo(u * u * u * origin + 3 * u * u * t * control1 + 3 * u * t * t * control2 + t * t * t * destination,
                3 * u * u * (control1 - origin) + 6 * u * t * (control2 - control1) + 3 * t * t * (destination - control2)));
        }
        return ToStrip(points, width);
    }

    private static List<Vector2> ToStrip(List<PointInfo> points, float width)
    {
        List<Vector2> vertices = new List<Vector2>();
        foreach (PointInfo point in points)
        {
            // Rotating the tangent 90 degrees counterclockwise gives the left normal; a zero
            // tangent (e.g. a control point equal to the origin at t = 0) normalizes to zero, so
            // both edge points collapse onto the curve.
            Vector2 side = new Vector2(-point.tangentDirection.y, point.tangentDirection.x).normalized * (width / 2);
            vertices.Add(point.position + side);
            vertices.Add(point.position - side);
        }
        return vertices;
    }
}
