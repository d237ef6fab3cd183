/*
 * Fills one grade breakdown row. It applies the current language font to both labels, sets the
 * name and grade texts, and picks the background sprite for the grade's tier from IARAssetRef.
 */
using UnityEngine;
using UnityEngine.UI;

public class IARGradeBreakdownController : MonoBehaviour
{
    public Text breakdownNameTxt;
    public Text gradeTxt;
    public Image gradeBgImg;

    public void Init(string breakdownName, string gradeStr, IAREnum.Grade grade)
    {
        Font font = Singleton<LanguageManager>.Instance.GetFont();
        breakdownNameTxt.font = font;
        gradeTxt.font = font;

        gradeBgImg.sprite = IARAssetRef.Instance.GetGradeColorLabelSprite(grade);

        breakdownNameTxt.text = breakdownName;
        gradeTxt.text = gradeStr;
    }
}
