// Stand-in for the 2D Pixel Perfect camera package (Unity is not on this machine).
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public int assetsPixelsPerUnit = 100;
    public bool retroSnap;
}

public static class PixelPerfectExtensions
{
    public static Vector2 xy(this Vector3 v) => new Vector2(v.x, v.y);
}
