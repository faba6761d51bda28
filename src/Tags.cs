/// <summary>
/// Keeps Unity tag names as string constants so code compares against one shared spelling. Each
/// value equals its identifier and must match a tag defined in the project exactly, since tag
/// comparisons compare the strings themselves.
/// </summary>
public class Tags
{

    // Built-In
    public const string Untagged = "Untagged";
    public const string Respawn = "Respawn";
    public const string Finish = "Finish";
    public const string EditorOnly = "EditorOnly";
    public const string MainCamera = "MainCamera";
    public const string Player = "Player";
    public const string GameController = "GameController";

    // Food
    public const string Food = "Food";
    public const string PanColliderForFood = "PanColliderForFood";
    public const string FryPan = "FryPan";
    public const string EmptyContainer = "EmptyContainer";

    /// <summary>
    /// Ingredient and seasoning tags; RedPepper and GreenPepper are separate tags, so code that
    /// handles both peppers must check each one.
    /// </summary>
    public const string Beef = "Beef";
    public const string Garlic = "Garlic";
    public const string LargeScallion = "LargeScallion";
    public const string RedPepper = "RedPepper";
    public const string GreenPepper = "GreenPepper";
    public const string Oil = "Oil";
    public const string Salt = "Salt";
    public const string SoySauce = "SoySauce";
    public const string Water = "Water";

    // Furniture
    public const string Bench = "Bench";

    // ETC
    public const string ServePlate = "ServePlate";
}
