namespace Cooking
{
    /// <summary>
    /// Layer masks for raycasts and culling.
    /// </summary>
    public static class CookLayer
    {
        public const int Phone = Layers.Masks.Phone;
    }
}
