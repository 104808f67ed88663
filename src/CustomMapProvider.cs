/*
 * Builds a PolyNav map in code each time this component is enabled, in edit mode too: a 20×20
 * square outline centred on the origin with a 10×10 square hole, handed to PolyNav2D.current.
 */
using UnityEngine;
using PolyNav;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CustomMapProvider : MonoBehaviour
{
    void OnEnable()
    {
        Vector2[] points1 = new Vector2[] {
            new Vector2(-10, -10),
            new Vector2(10, -10),
            new Vector2(10, 10),
            new Vector2(-10, 10),
        };

        PolyNav2D.Polygon outline = new PolyNav2D.Polygon(points1);

        List<PolyNav2D.Polygon> holes = new List<PolyNav2D.Polygon>();

        // The hole runs clockwise, opposite to the counter-clockwise outline above.
        Vector2[] points2 = new Vector2[] {
            new Vector2(-5, -5),
            new Vector2(-5, 5),
            new Vector2(5, 5),
            new Vector2(5, -5),
        };

        PolyNav2D.Polygon hole1 = new PolyNav2D.Polygon(points2);
                    
        holes.Add(hole1);

        PolyNav2D.PolyMap map = new PolyNav2D.PolyMap(outline, holes.ToArray());


        PolyNav2D.current.SetCustomMap(map);
    }
}
