// Stand-in for Yarn Spinner 2 (Yarn.Unity variable storage): the dialogue's $variables held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class VariableStorageBehaviour : MonoBehaviour, IVariableStorage
    {
        public abstract bool TryGetValue<T>(string variableName, out T result);
        public abstract void SetValue(string variableName, string stringValue);
        public abstract void SetValue(string variableName, float floatValue);
        public abstract void SetValue(string variableName, bool boolValue);
        public abstract bool Contains(string variableName);
    }

    public class InMemoryVariableStorage : VariableStorageBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public override bool TryGetValue<T>(string variableName, out T result)
        {
            result = default;
            if (!variables.TryGetValue(variableName, out var value))
            {
                return false;
            }
            if (value is T typed)
            {
                result = typed;
                return true;
            }
            // Yarn Spinner's in-memory storage throws when a stored value is not of the requested
            // type, but this stub tries Convert.ChangeType with the invariant culture and returns
            // false if that fails.
            try
            {
                result = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void SetValue(string variableName, string stringValue)
        {
            variables[variableName] = stringValue;
        }

        public override void SetValue(string variableName, float floatValue)
        {
            variables[variableName] = floatValue;
        }

        public override void SetValue(string variableName, bool boolValue)
        {
            variables[variableName] = boolValue;
        }

        public override bool Contains(string variableName)
        {
            return variables.ContainsKey(variableName);
        }
    }
}
