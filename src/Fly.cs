/*
 * Moves the object along a looping path around its spawn point, with x = 3cos(πt) and y =
 * 0.6sin(2πt) plus a small ripple. The flap frame advances with vertical movement, and the sprite
 * is flipped to face the direction of travel.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class Fly : MonoBehaviour
{
    Vector3 start;
    public Sprite[] sprites;
    SpriteRenderer s;
    float flapCounter;
    int frame;
    void Awake()
    {
        start = transform.position;
        s = GetComponent<SpriteRenderer>();
    }
    void FixedUpdate()
    {
        float ang = Time.time * 2 * Mathf.PI;
        Vector3 offset = new Vector3(3f * Mathf.Cos(ang/2), 0.6f * Mathf.Sin(ang) + 0.05f * Mathf.Sin(ang*5), 0); 
        float oldY = transform.position.y;
        float oldX = transform.position.x;
        transform.position = start + offset;
        float dY = Mathf.Abs(transform.position.y - oldY);
        // Faster vertical motion flips frames faster, and rounding means the last frame index
        // wraps back to 0.
        flapCounter += dY * 20;
        flapCounter %= sprites.Length;
        frame = Mathf.RoundToInt(flapCounter) % sprites.Length;
        s.sprite = sprites[frame];
        transform.localScale = new Vector3(oldX > transform.position.x ? 1 :-1, 1, 1);
    }



}
