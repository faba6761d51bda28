/*
 * Supplies values for the global parameters WINNER and NUM PLAYERS.
 */
using UnityEngine;

namespace I2.Loc
{
    public class GlobalParametersExample : RegisterGlobalParameters
    {
        public override string GetParameterValue(string ParamName)
        {
            if (ParamName=="WINNER")  return "Robin";
            if (ParamName=="NUM PLAYERS")  return 5.ToString();
            // Any other name gets null.
            return null;
        }
    }
}
