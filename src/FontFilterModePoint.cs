/*
 * At start, switches the texture of each listed font to point filtering, so glyphs stay
 * unsmoothed.
 */
using UnityEngine;


public class FontFilterModePoint : MonoBehaviour
{
    public Font[] fonts;

    void Start()
    {
        for (int i = 0; i < fonts.Length; i++)
        {
            fonts[i].material.mainTexture.filterMode = FilterMode.Point;
        }
    }
}
