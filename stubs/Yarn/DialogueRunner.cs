// Stand-in for Yarn Spinner 2 (Yarn.Unity.DialogueRunner): runs the nodes read from the shipped
// dialogue on the frame loop; each line goes to every view (RunLine, then DismissLine once all
// finished), options to RunOptions, commands to registered handlers (or onCommand).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Yarn.Unity
{
    [Serializable]
    public class StringUnityEvent : UnityEvent<string>
    {
    }

    public class DialogueRunner : MonoBehaviour
    {
        public YarnProject yarnProject;
        public VariableStorageBehaviour variableStorage;
        public DialogueViewBase[] dialogueViews = new DialogueViewBase[0];
        public string startNode = "Start";
        public bool startAutomatically = true;
        public LineProviderBehaviour lineProvider;

        public UnityEvent onDialogueStart = new UnityEvent();
        public UnityEvent onDialogueComplete = new UnityEvent();
        public StringUnityEvent onNodeStart = new StringUnityEvent();
        public StringUnityEvent onNodeComplete = new StringUnityEvent();
        public StringUnityEvent onCommand = new StringUnityEvent();

        readonly Dictionary<string, Delegate> commandHandlers = new Dictionary<string, Delegate>();
        bool initialVariablesSet;
        int runId;

        public bool IsDialogueRunning { get; private set; }

        void Awake()
        {
            Prepare();
        }

        void Start()
        {
            if (startAutomatically && !IsDialogueRunning)
            {
                StartDialogue(startNode);
            }
        }

        public bool NodeExists(string nodeName)
        {
            Prepare();
            return nodeName != null && yarnProject.nodes.ContainsKey(nodeName);
        }

        public void StartDialogue(string startNode)
        {
            Prepare();
            if (IsDialogueRunning)
            {
                Debug.LogError($"Can't start dialogue from node {startNode}: the dialogue is currently in the middle of running. Stop the dialogue first.");
                return;
            }
            if (!NodeExists(startNode))
            {
                Debug.LogError($"Can't start dialogue from node {startNode}: no node has that name.");
                return;
            }
            if (!Views.Any())
            {
                Debug.LogWarning("Dialogue Runner doesn't have any dialogue views set up: no lines or options will be visible.");
            }
            IsDialogueRunning = true;
            runId++;
            StartCoroutine(RunDialogue(startNode, runId));
        }

        public void Stop()
        {
            if (!IsDialogueRunning)
            {
                return;
            }
            runId++;
            Finish();
        }

        void Prepare()
        {
            if (yarnProject == null)
            {
                yarnProject = YarnProject.LoadDefault();
            }
            if (variableStorage == null)
            {
                variableStorage = gameObject.AddComponent<InMemoryVariableStorage>();
            }
            if (lineProvider == null)
            {
                lineProvider = gameObject.AddComponent<TextLineProvider>();
            }
            lineProvider.YarnProject = yarnProject;
            if (!initialVariablesSet)
            {
                // Declared values seed the storage without overwriting what is already set.
                initialVariablesSet = true;
                foreach (var declaration in yarnProject.declarations)
                {
                    if (!variableStorage.Contains(declaration.Key))
                    {
                        Assign(declaration.Key, YarnExpression.Evaluate(declaration.Value, variableStorage));
                    }
                }
            }
        }

        IEnumerable<DialogueViewBase> Views => (dialogueViews ?? new DialogueViewBase[0]).Where(v => v != null);

        IEnumerator RunDialogue(string node, int id)
        {
            foreach (var view in Views)
            {
                view.DialogueStarted();
            }
            onDialogueStart?.Invoke();
            var state = new RunState { Id = id };
            while (node != null && id == runId)
            {
                onNodeStart?.Invoke(node);
                state.Jump = null;
                yield return RunBlock(yarnProject.nodes[node], state);
                if (id != runId)
                {
                    yield break;
                }
                onNodeComplete?.Invoke(node);
                node = state.Stopped ? null : state.Jump;
                if (node != null && !yarnProject.nodes.ContainsKey(node))
                {
                    Debug.LogError($"Yarn Spinner: no node named {node}");
                    node = null;
                }
            }
            if (id == runId)
            {
                Finish();
            }
        }

        void Finish()
        {
            IsDialogueRunning = false;
            foreach (var view in Views)
            {
                view.DialogueComplete();
            }
            onDialogueComplete?.Invoke();
        }

        // Stops at a jump, a stop, or when the dialogue is stopped from outside (run id changed).
        IEnumerator RunBlock(List<YarnStatement> block, RunState state)
        {
            foreach (var statement in block)
            {
                if (state.Id != runId || state.Stopped || state.Jump != null)
                {
                    yield break;
                }
                switch (statement.Op)
                {
                    case YarnOp.Line:
                        yield return RunLine(statement, state);
                        break;
                    case YarnOp.Options:
                        yield return RunOptions(statement, state);
                        break;
                    case YarnOp.If:
                        foreach (var branch in statement.Branches)
                        {
                            if (YarnExpression.IsTrue(YarnExpression.Evaluate(branch.Key, variableStorage)))
                            {
                                yield return RunBlock(branch.Value, state);
                                break;
                            }
                        }
                        break;
                    case YarnOp.Set:
                        Assign(statement.Text, YarnExpression.Evaluate(statement.Value, variableStorage));
                        break;
                    case YarnOp.Jump:
                        state.Jump = statement.Text;
                        break;
                    case YarnOp.Stop:
                        state.Stopped = true;
                        break;
                    case YarnOp.Wait:
                        float seconds = 0;
                        float.TryParse(statement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
                        yield return new WaitForSeconds(seconds);
                        break;
                    case YarnOp.Command:
                        yield return RunCommand(statement.Text);
                        break;
                }
            }
        }

        /// <summary>
        /// Views here are never asked to interrupt a line; Yarn Spinner calls InterruptLine on them
        /// when a line is advanced early.
        /// </summary>
        IEnumerator RunLine(YarnStatement statement, RunState state)
        {
            var views = Views.ToArray();
            var line = Localize(statement);
            var finished = new bool[views.Length];
            for (int i = 0; i < views.Length; i++)
            {
                int index = i;
                views[i].RunLine(line, () => finished[index] = true);
            }
            while (state.Id == runId && finished.Any(f => !f))
            {
                yield return null;
            }
            var dismissed = new bool[views.Length];
            for (int i = 0; i < views.Length && state.Id == runId; i++)
            {
                int index = i;
                views[i].DismissLine(() => dismissed[index] = true);
            }
            while (state.Id == runId && dismissed.Any(d => !d))
            {
                yield return null;
            }
        }

        IEnumerator RunOptions(YarnStatement statement, RunState state)
        {
            var options = new DialogueOption[statement.Options.Count];
            for (int i = 0; i < options.Length; i++)
            {
                var option = statement.Options[i];
                options[i] = new DialogueOption
                {
                    DialogueOptionID = i,
                    Line = Localize(option.Line),
                    IsAvailable = option.Condition == null || YarnExpression.IsTrue(YarnExpression.Evaluate(option.Condition, variableStorage))
                };
            }
            int selected = -1;
            foreach (var view in Views)
            {
                view.RunOptions(options, id =>
                {
                    if (selected < 0)
                    {
                        selected = id;
                    }
                });
            }
            while (state.Id == runId && selected < 0)
            {
                yield return null;
            }
            if (state.Id == runId && selected < statement.Options.Count)
            {
                yield return RunBlock(statement.Options[selected].Body, state);
            }
        }

        IEnumerator RunCommand(string text)
        {
            var words = SplitCommand(text);
            if (words.Count == 0)
            {
                yield break;
            }
            if (!commandHandlers.TryGetValue(words[0], out var handler))
            {
                onCommand?.Invoke(text);
                yield break;
            }
            var parameters = handler.Method.GetParameters();
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                if (type == typeof(string[]) && i == parameters.Length - 1)
                {
                    args[i] = words.Skip(i + 1).ToArray();
                }
                else if (i + 1 < words.Count)
                {
                    args[i] = ConvertArgument(words[i + 1], type);
                }
                else
                {
                    args[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
                }
            }
            object result = handler.DynamicInvoke(args);
            if (result is Coroutine || result is IEnumerator)
            {
                yield return result;
            }
        }

        static object ConvertArgument(string word, Type type)
        {
            if (type == typeof(string))
            {
                return word;
            }
            if (type == typeof(bool))
            {
                return word == "true" || word == "on" || word == "yes";
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, word, true);
            }
            return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        static List<string> SplitCommand(string text)
        {
            var words = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                if (text[i] == '"')
                {
                    int close = text.IndexOf('"', i + 1);
                    close = close < 0 ? text.Length : close;
                    words.Add(text.Substring(i + 1, close - i - 1));
                    i = close + 1;
                    continue;
                }
                int start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]))
                {
                    i++;
                }
                words.Add(text.Substring(start, i - start));
            }
            return words;
        }

        LocalizedLine Localize(YarnStatement line)
        {
            var substitutions = (line.Substitutions ?? new string[0])
                .Select(e => YarnExpression.Format(YarnExpression.Evaluate(e, variableStorage))).ToArray();
            return lineProvider.GetLocalizedLine(new Line(line.Text, substitutions));
        }

        void Assign(string variable, object value)
        {
            switch (value)
            {
                case bool b:
                    variableStorage.SetValue(variable, b);
                    break;
                case float f:
                    variableStorage.SetValue(variable, f);
                    break;
                default:
                    variableStorage.SetValue(variable, YarnExpression.Format(value));
                    break;
            }
        }

        sealed class RunState
        {
            public int Id;
            public string Jump;
            public bool Stopped;
        }
    }
}
