// Stand-in for Yarn Spinner 2 (Yarn, Yarn.Markup): a line handle, the variable storage contract
// and the text of a parsed line.
using System.Collections.Generic;

namespace Yarn
{
    public struct Line
    {
        public string ID;
        public string[] Substitutions;

        public Line(string stringID, string[] substitutions)
        {
            ID = stringID;
            Substitutions = substitutions ?? new string[0];
        }
    }

    public interface IVariableStorage
    {
        bool TryGetValue<T>(string variableName, out T result);
        void SetValue(string variableName, string stringValue);
        void SetValue(string variableName, float floatValue);
        void SetValue(string variableName, bool boolValue);
        void Clear();
    }
}

namespace Yarn.Markup
{
    public struct MarkupParseResult
    {
        public string Text;

        public MarkupParseResult(string text)
        {
            Text = text;
        }
    }
}

// The game imports this namespace (BaseView.cs) without using anything from it.
namespace YarnSpinner
{
    internal static class NamespaceMarker
    {
    }
}
