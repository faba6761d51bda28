/*
 * A ScriptableObject asset created from the Cooking menu. It holds a text asset and a language
 * code that defaults to zh-CN, and adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Cooking.Serving;
using TMPro;
using UnityUtilities.Helpers;

namespace Cooking.Localization
{
    [CreateAssetMenu(fileName = "LocalizationTextExporter", menuName = "Cooking/LocalizationTextExporter")]
    public class SourceTextExporter : ScriptableObject
    {
        [SerializeField]
        protected TextAsset textAsset;
        
        [SerializeField]
        protected string languageCode = "zh-CN";
    }
}
