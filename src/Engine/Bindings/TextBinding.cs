/*
 * Fills a Text component from a description that combines localized strings with values read from
 * the source object. TextBinding re-renders when any listed property changes or when the active
 * language changes, and TextMaker builds the string for each binding mode. Modes that show a
 * single value use only the first property name.
 */
using System;

using Engine.Localization;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings
{
    public class TextBinding : UIBinding<Text>
    {
        public TextBindigDesc bindingDesc;
        [InjectAttribute] private ILocalization _localization;

        protected override bool needToUpdate(string field)
        {
            // Matches the changed field against every name in the list, so a change to any of them
            // triggers a refresh.
            return Array.FindIndex(bindingDesc.valuePropertyName, x => x == field) >= 0;
        }

        protected override void applyBinding()
        {
            _component.text = TextMaker.makeText(bindingDesc, _localization, _sourceObject);
        }

        protected override void languageChanged()
        {
            applyBinding();
        }
    }

    [Serializable]
    public class TextBindigDesc
    {
        public TextBindingType bindingType;
        public string stringId;
        /// <summary>
        /// Property names whose values feed the text; formattedText uses all of them, in order, as
        /// format arguments.
        /// </summary>
        public string[] valuePropertyName;
    }

    public static class TextMaker
    {
        public static string makeText(TextBindigDesc desc, ILocalization localization, object sourceObject)
        {
            switch (desc.bindingType)
            {
                case TextBindingType.simpleText:
                    return localization[desc.stringId];

                case TextBindingType.formattedText:
                    var text = createFormattedText(desc, localization, sourceObject);
                    return text;

                case TextBindingType.formattedKey:
                    var formattedKey = createFormattedKey(desc, sourceObject);
                    var loctext = localization[formattedKey];
                    return loctext;

                case TextBindingType.valueAsString:
                    return getObjectValue(desc, sourceObject);

                // Appends the value directly after the localized text, with no separator added.
                case TextBindingType.localeTextPlusValue:
                    var mylocalizedText = localization[desc.stringId];
                    var valueText = getObjectValue(desc, sourceObject);
                    return mylocalizedText + valueText;

                case TextBindingType.localeTextReplaceValue:
                    var mylocalizedText2 = localization[desc.stringId];
                    var valueText2 = getObjectValue(desc, sourceObject);
                    // Replaces every %VALUE% occurrence in the localized text with the value
                    // string.
                    return mylocalizedText2.Replace("%VALUE%", valueText2);
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// stringId acts as a format for the lookup key; for example, stringId "ITEM_{0}" with
        /// value 5 produces key "ITEM_5", which is then localized.
        /// </summary>
        private static string createFormattedKey(TextBindigDesc desc, object sourceObject)
        {
            var arg0 = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
            var key = string.Format(desc.stringId, arg0);
            return key;
        }

        private static string getObjectValue(TextBindigDesc desc, object sourceObject)
        {
            var value = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
            // Strings pass through unchanged; other values use ToString.
            var text = value as string;
            // A null value yields empty text.
            return text ?? (value != null ? value.ToString() : string.Empty);
        }

        private static string createFormattedText(TextBindigDesc desc, ILocalization localization, object sourceObject)
        {
            var formatText = localization[desc.stringId];
            var length = desc.valuePropertyName != null ? desc.valuePropertyName.Length : 0;

            // With no property names, the localized text is returned without string.Format, so its
            // braces stay as written.
            switch (length)
            {
                case 0:
                    return formatText;

                case 1:
                    var arg0 = BindingHelper.getData(sourceObject, desc.valuePropertyName[0]);
                    var text = string.Format(formatText, arg0);
                    return text;

                // Two or more names become an argument array in list order; for example, names [a,
                // b] fill {0} with a and {1} with b.
                default:
                    var args = new object[length];

                    for (int i = 0; i < length; i++)
                    {
                        args[i] = BindingHelper.getData(sourceObject, desc.valuePropertyName[i]);
                    }

                    return string.Format(formatText, args);
            }
        }
    }
}
