/// <summary>
/// Build indexes of the scenes.
/// </summary>
public enum SceneNumber
{
    ENTRY,
    MAIN
}
