/*
 * Unity extension helpers for non-negative modulo, list adds that skip duplicates or nulls,
 * setting or easing a color's alpha, and nudging a Rigidbody2D toward a point. Each Material
 * variant reads its color, passes it through the matching Color method, writes it back and returns
 * the same material so calls can chain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class DraratecExtensions
{
    
    /// <summary>
    /// Lets WSin, WCos and SinScale take their argument in cycles: 0.25 gives Sin(π/2) = 1.
    /// </summary>
    const float twopi = Mathf.PI * 2f;
    public static T GC<T>(this Component t)
    {
        return t.GetComponent<T>();
    }

    public static void DoIfNotNull(this System.Action a)
    {
        if (a == null) return;
        a();
    }

    public static int Mod(this int a, int b)
    {
        // Adding b before the second % folds negative remainders into [0, b) for positive b: -1
        // mod 3 gives -1, then 2, then 2. A b of zero throws DivideByZeroException.
        return ((a % b) + b) % b;
    }

    public static void AddIfNotExists<T>(this List<T> t, T obj)
    {
        // Contains is a linear scan using default equality.
        if (t.Contains(obj)) return;
        t.Add(obj);
    }

    public static void AddIfNotExistsOrNull<T>(this List<T> t, T obj)
    {
        if (obj == null) return;
        if (t.Contains(obj)) return;
        t.Add(obj);
    }

    public static void AddIfNotNull<T>(this List<T> t, T obj)
    {
        if (obj == null) return;

        t.Add(obj);
    }

    public static float Mod(this float a, float b)
    {
        // Same folding as the int version, but a b of zero yields NaN instead of throwing.
        return ((a % b) + b) % b;
    }

    public static string RegReplace(this string a, string capture, string replace)
    {
        return Regex.Replace(a, capture, replace);
    }

    public static Material SetAlpha(this Material s, float alpha)
    {
        s.color = s.color.Alpha(alpha);
        return s;
    }

    public static Color Alpha(this Color c, float alpha)
    {
        return new Color(c.r, c.g, c.b, alpha);
    }
  
    public static Color Opaque(this Color c)
    {
        return c.Alpha(1f);
    }

    public static Material SOpaque(this Material s)
    {
        s.color = s.color.Opaque();
        return s;
    }

    public static Color Transparent(this Color c)
    {
        return c.Alpha(0f);
    }

    public static Material STransparent(this Material s)
    {
        s.color = s.color.Transparent();
        return s;
    }

    public static Color LAlpha(this Color c, float val, float lerp)
    {
        // Moves alpha a fraction lerp of the way toward val, unclamped: a 0.2, val 1, lerp 0.5
        // gives 0.6.
        return c.Alpha(c.a + (val - c.a) * lerp);
    }

    public static Material SLAlpha(this Material s, float val, float lerp)
    {
        s.color = s.color.LAlpha(val, lerp);
        return s;
    }

    public static Color LTransparent(this Color c, float lerp)
    {
        return c.LAlpha(0f, lerp);
    }

    public static Material SLTransparent(this Material s, float lerp)
    {
        s.color = s.color.LTransparent(lerp);
        return s;
    }

    public static Color LOpaque(this Color c, float lerp)
    {
        return c.LAlpha(1f, lerp);
    }

    public static Material SLOpaque(this Material s, float lerp)
    {
        s.color = s.color.LOpaque(lerp);
        return s;
    }

    public static Vector3 n2D(this Vector3 v)
    {
        // The cast drops z, so the result is a unit vector in the XY plane with z 0.
        return ((Vector2)v).normalized;
    }


    public static Rigidbody2D VelLerp(this Rigidbody2D r, Vector3 pos, float val)
    {
        // Adds the velocity that would cover val of the XY gap in one physics step: a gap of 2
        // units, val 0.5 and fixedDeltaTime 0.02 add 50 units/s, on top of the existing velocity.
        r.velocity += ((Vector2)(pos - r.transform.position)) * val / Time.fixedDeltaTime;
        return r;
    }

    public static Rigidbody2D VLDamped(this Rigidbody2D r, Vector3 pos, float val, float damp)
    {
        r.velocity += ((Vector2)(pos - r.transform.position)) * val / Time.fixedDeltaTime;
        // Scaling after the push lets a damp below 1 bleed off accumulated speed.
        r.velocity *= damp;
        return r;
    }

    public static Vector3 SetLerp(this Vector3 v, Vector3 pos, float val)
    {
        return v = v + (pos - v) * val;
    }

    public static float WSin(this float f, float inner)
    {
        return f * Mathf.Sin(inner*twopi);
    }

    public static float WCos(this float f, float inner)
    {
        return f * Mathf.Cos(inner*twopi);
    }
    public static Vector3 SinScale(this Vector3 v, float amp, float freq)
    {
        // The result depends only on amp and freq: a uniform scale swinging between 1-amp and
        // 1+amp as freq runs through one cycle.
        return Vector3.one* (1 + amp * Mathf.Sin(freq*twopi));
    }
}
