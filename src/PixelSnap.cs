using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Snaps the sprite to the asset pixel grid only while a PixelPerfectCamera with retroSnap renders
/// it, then puts the transform back.
/// </summary>
public class PixelSnap : MonoBehaviour
{
    private Sprite sprite;

    // The actual position of the object before it's snapped.
    private Vector3 actualPosition;

    // Whether we should restore the actual position of the object afterwards.
    private bool shouldRestorePosition;

    void Start()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            sprite = spriteRenderer.sprite;
        }
        else
        {
            sprite = null;
        }
    }

    void OnWillRenderObject()
    {
        Camera camera = Camera.current;
        if (!camera)
        {
            return;
        }

        PixelPerfectCamera pixelArtCamera = camera.GetComponent<PixelPerfectCamera>();
        bool pixelArtMode = 
            pixelArtCamera != null && pixelArtCamera.retroSnap;
        if (!pixelArtMode)
        {
            return;
        }
        
        // Set before moving, so OnRenderObject restores the unsnapped position and game logic
        // never sees the snapped one.
        shouldRestorePosition = true;
        actualPosition = transform.position;
        // Screen pixels per world unit for an orthographic camera: 1080 pixels high with size 5
        // gives 108.
        float cameraPixelPerUnit = camera.pixelHeight / (2.0f * camera.orthographicSize);
        float cameraUnitPerPixel = 1 / cameraPixelPerUnit;

        // Calculate the camera's position in world space.
        var cameraPosition = camera.transform.position.xy();

        // Calculate the object's position relative to the camera.
        var objectPosition = actualPosition.xy() - cameraPosition;

        // Calculate half-pixel offset to account for cameras with odd dimensions.
        var halfPixelOffset = new Vector2(0, 0);
        // With an odd width or height the screen centre falls on a half pixel, so rounding is
        // shifted by 0.5.
        halfPixelOffset.x = camera.pixelWidth % 2 == 0 ? 0 : 0.5f;
        halfPixelOffset.y = camera.pixelHeight % 2 == 0 ? 0 : 0.5f;

        // Calculate distance to nearest sprite pixel over multiple frames.
        // This will produce jittery results if anything other than integer pixels per unit are used
        var spriteOffset = new Vector2(0, 0);
        if(sprite != null)
        {
            // Keeps only the fractional part of the pivot, e.g. pivot (16.5, 8) gives (0.5, 0).
            spriteOffset = sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y));
            
            if(!pixelArtMode)
            {
                // ensure the sprite offset is based on screen pixels
                float spriteToCameraPixels = cameraPixelPerUnit / sprite.pixelsPerUnit;
                spriteOffset *= spriteToCameraPixels;
            }
        }

        // Calculate the closest point that the object should be naturally drawn if using the previous values.
        if(pixelArtMode)
        {
            float assetPPU = pixelArtCamera.assetsPixelsPerUnit;
            float assetToWorldPixels = 1.0f / assetPPU;
            float assetToCameraPixels = cameraPixelPerUnit / assetPPU;

            // Converts the half-pixel shift from camera pixels to asset pixels before it is used
            // in asset-pixel rounding.
            halfPixelOffset.x /= assetToCameraPixels;
            halfPixelOffset.y /= assetToCameraPixels;

            // Rounds to whole asset pixels relative to the camera: with 16 asset PPU and no
            // offsets, x = 1.53 gives round(24.48) = 24, so 1.5.
            objectPosition.x = (Mathf.Round(objectPosition.x / assetToWorldPixels - halfPixelOffset.x) + halfPixelOffset.x + spriteOffset.x) * assetToWorldPixels;
            objectPosition.y = (Mathf.Round(objectPosition.y / assetToWorldPixels - halfPixelOffset.y) + halfPixelOffset.y + spriteOffset.y) * assetToWorldPixels;
        }
        else
        { // float positioning
            objectPosition.x = (Mathf.Round(objectPosition.x / cameraUnitPerPixel - halfPixelOffset.x) + halfPixelOffset.x + spriteOffset.x) * cameraUnitPerPixel;
            objectPosition.y = (Mathf.Round(objectPosition.y / cameraUnitPerPixel - halfPixelOffset.y) + halfPixelOffset.y + spriteOffset.y) * cameraUnitPerPixel;
        }
        objectPosition += cameraPosition;

        // Apply position
        transform.position = new Vector3(objectPosition.x, objectPosition.y, actualPosition.z);
    }

    void OnRenderObject()
    {
        // If we snapped the transform during rendering, restore the transform to the original position.
        if (shouldRestorePosition)
        {
            shouldRestorePosition = false;
            transform.position = actualPosition;
        }
    }
}
