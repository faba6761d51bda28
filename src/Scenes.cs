/// <summary>
/// Returns the sceneNames entry at each Enum value's integer position, so both must keep the same
/// order.
/// </summary>
public class Scenes
{
    public enum Enum
    {
        Test,
        Scene1
    }
    public static string[] sceneNames = { "Test", "Scene1" };
    
    public string GetSceneName(Enum sceneEnum)
    {
        return sceneNames[(int)sceneEnum];
    }
}
