/*
 * Shortens listed Text components to a character limit and appends a tail string. The static
 * TruncateText applies every controller found under a given transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TruncateTextController : MonoBehaviour
{
    [System.Serializable]
    public class TruncateSet
    {
        public Text targetText;
        public int maxCharNum = 35;
        public string tailString = "...";

        public TruncateSet()
        {
        }

        public TruncateSet(Text targeText, int maxCharNum, string tailString)
        {
            this.targetText = targeText;
            this.maxCharNum = maxCharNum;
            this.tailString = tailString;
        }
    }

    public List<TruncateSet> truncateSets;

    public void CheckAndReplaceTailString()
    {
        foreach (TruncateSet truncateSet in truncateSets)
        {
            string text = truncateSet.targetText.text;

            // Example: with the default limit of 35, a 40-character text becomes its first 35
            // characters plus "...", 38 in all. A text of exactly 35 characters is left as is.
            // Running again on the 38-character result yields the same text.
            if (text.Length > truncateSet.maxCharNum)
            {
                text = text.Substring(0, truncateSet.maxCharNum) + truncateSet.tailString;
            }

            truncateSet.targetText.text = text;
        }
    }

    public TruncateSet GetTruncateSetByText(Text text)
    {
        foreach (TruncateSet truncateSet in truncateSets)
        {
            if (truncateSet.targetText == text)
                return truncateSet;
        }
        return null;
    }

    public static void TruncateText(Transform rootParent)
    {
        // GetComponentsInChildren includes the root itself but skips inactive objects.
        foreach (var controller in rootParent.GetComponentsInChildren<TruncateTextController>())
        {
            controller.CheckAndReplaceTailString();
        }
    }
}
