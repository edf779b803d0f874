/*
 * Builds scene 0: a single EntryLoader whose fields get prefabs for the localization, canvas,
 * data, sound, camera and ad managers. Each prefab is filled through Builder and then given, by a
 * callback, the values an inspector would set.
 */
using UnityEngine;

// Scene 0: the EntryLoader with the prefabs of the managers it instantiates.
public static class EntryScene
{
    public static void Build()
    {
        var loader = new GameObject("EntryLoader").AddComponent<EntryLoader>();
        loader.localizationManager = Builder.Prefab<LocalizationManager>(l => l.languageArray = new[] { "KR" });
        loader.canvasManager = CanvasPrefab.Make();
        loader.gameData = Builder.Prefab<GameData>(d =>
        {
            // The asset lists come from Art's scan of the data files plus its fixed names.
            d.sprites = Art.Sprites();
            d.audioClips = Art.Clips();
            d.RuntimeAnimatorControllers = Art.Controllers();
        });
        loader.soundManager = Builder.Prefab<SoundManager>(s => s.buttonSoundFileName = CanvasPrefab.ButtonSound);
        loader.gameCamera = Builder.Prefab<GameCamera>(g =>
        {
            g.tag = "MainCamera";
            Builder.Add<Camera>(g.gameObject).orthographicSize = 5.4f;
            var pixel = Builder.Add<PixelPerfectCamera>(g.gameObject);
            pixel.retroSnap = true;
            pixel.assetsPixelsPerUnit = 100;
            // The four camera overlays start hidden.
            foreach (var o in new[] { g.night, g.blind, g.injuryMask, g.rainMask }) o.SetActive(false);
        });
        loader.adManager = Builder.Prefab<ADManager>();
    }
}
