// Namespaces of the Mai library that the game's files import without using a type from them.

namespace Mai.Async
{
    internal static class AsyncNamespace
    {
    }
}

namespace Mai.Reflection
{
    internal static class ReflectionNamespace
    {
    }
}

namespace Mai.Pool
{
    internal static class PoolNamespace
    {
    }
}

namespace Mai.TriInspector
{
    internal static class TriInspectorNamespace
    {
    }
}

namespace Mai.Xml.Utils
{
    internal static class XmlUtilsNamespace
    {
    }
}

namespace Mai.StateMachines
{
    internal static class StateMachinesNamespace
    {
    }
}

namespace Mai.Pipeline
{
    internal static class PipelineNamespace
    {
    }
}

namespace Mai.Ranimation
{
    internal static class RanimationNamespace
    {
    }
}
