// Stand-in for Yarn Spinner 2 (Yarn, Yarn.Markup): a line handle, the variable storage contract
// and the text of a parsed line.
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
