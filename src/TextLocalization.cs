/*
 * Serializable pairing of a Text component with a language key, collected by
 * TextLocalizationModule.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class TextLocalization
{
    public Text targetTxt;    
    public string langKey;

    public TextLocalization()
    {

    }
    public TextLocalization(Text targetText, string langkey)
    {
        targetTxt = targetText;
        langKey = langkey;
    }
}
