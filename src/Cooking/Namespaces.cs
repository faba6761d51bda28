// Namespaces of the game that its files import without using a type from them.

namespace Cooking.FoodPlacers
{
    internal static class FoodPlacersNamespace
    {
    }
}

namespace Cooking.Utilities.Constants
{
    internal static class ConstantsNamespace
    {
    }
}

namespace Cooking.Utils
{
    internal static class UtilsNamespace
    {
    }
}

namespace Cooking.Managers.Audio
{
    internal static class AudioNamespace
    {
    }
}

namespace Cooking.Cutting
{
    internal static class CuttingNamespace
    {
    }
}

namespace Cooking.ContextObjects
{
    internal static class ContextObjectsNamespace
    {
    }
}
