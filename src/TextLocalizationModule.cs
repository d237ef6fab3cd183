/*
 * Collects pairs of Text and language key on a GameObject and hands them out as a dictionary keyed
 * by Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizationModule : MonoBehaviour
{
    public List<TextLocalization> textLocalizations = new List<TextLocalization>();

    public void AddTextTextLocalization(TextLocalization textLocalization)
    {
        textLocalizations.Add(textLocalization);
    }

    public Dictionary<Text, string> GetTextLangKeyDict()
    {
        Dictionary<Text, string> newDict = new Dictionary<Text, string>();
        foreach (TextLocalization textLocalization in textLocalizations)
        {
            // Dictionary.Add throws if two entries share the same Text, or if a Text is null.
            newDict.Add(textLocalization.targetTxt, textLocalization.langKey);
        }
        return newDict;
    }
}
