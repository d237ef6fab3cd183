/*
 * Pairs each localised text on the assignment panel with its language key and hands the whole map
 * to the language manager in one call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CRAssignmentPanelUIManager : MonoBehaviour
{
    [Header("Localisation")]
    public Text titleTxt;
    public Text comingSoonTxt;
    public Text[] objectiveTxts;

    public void OnLangChanged()
    {
        // objectiveTxts needs at least three entries, and each Text here must be distinct and
        // non-null, or building the dictionary throws.
        Dictionary<Text, string> textStringDict = new Dictionary<Text, string>()
        {
            {titleTxt, "CR_ASSIGNMENT_TITLE"},
            {comingSoonTxt, "COMING_SOON"},
            {objectiveTxts[0], "CR_ASSIGNMENT_SELF_LEARNING"},
            {objectiveTxts[1], "CR_ASSIGNMENT_CREATIVE_ASSIGNMENT"},
            {objectiveTxts[2], "CR_ASSIGNMENT_SHOWCASE"},
        };

        LanguageManager.Instance.SetWord(textStringDict);
    }
}
