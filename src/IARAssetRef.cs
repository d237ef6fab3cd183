/*
 * Holds inspector-assigned sprites for the in-app report screens and exposes them through a static
 * Instance set in Awake. Tab and level-icon sprites come from a per-program, per-level list that
 * falls back to its first entry. Avatars and grade color labels are chosen by bucketing the grade
 * enum into three tiers. Callers such as the tab and grade breakdown controllers read Instance, so
 * it must be assigned before they use it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IARAssetRef : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake is the one stored; it stays null until then.
    /// </summary>
    public static IARAssetRef Instance;

    [Header("Assets By Level")]
    public List<IARAssetsByLevel> iarAssetsByLevelList;

    public Sprite tagUnselectedSprite;

    [Header("Avatar")]
    public Sprite avatar_Dim;
    public Sprite avatar_Level1;
    public Sprite avatar_Level2;
    public Sprite avatar_Level3;

    [Header("Grade Color Label")]
    public Sprite gradeColorLabel_Level1;
    public Sprite gradeColorLabel_Level2;
    public Sprite gradeColorLabel_Level3;

    [System.Serializable]
    public class IARAssetsByLevel{
        public LCEnum.ProgramType programType;
        public int levelOrder;
        public Sprite tagSelectedSprite;
        public Sprite levelIconSprite;
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Need to run on other script's Awake, since it need to reference IARAssetRef.Instance
    /// </summary>
    private IARAssetsByLevel GetIARAssetsByLevel(LCEnum.ProgramType programType, int levelOrder)
    {
        if(iarAssetsByLevelList == null) 
        {
            return null;
        }

        // The first match wins, so any later entries with the same program type and level order
        // are never returned.
        foreach(IARAssetsByLevel iarAssetsByLevel in iarAssetsByLevelList) 
        {
            if(iarAssetsByLevel.programType == programType && iarAssetsByLevel.levelOrder == levelOrder) 
            {
                return iarAssetsByLevel;
            }
        }

        // A missing entry falls back to the first one; for example, an unlisted level shows the
        // first level's sprites rather than none.
        return GetDefaultIARAssetsByLevel();
    }

    /// <summary>
    /// Need to run on other script's Awake, since it need to reference IARAssetRef.Instance
    /// </summary>
    private IARAssetsByLevel GetDefaultIARAssetsByLevel()
    {
        if(iarAssetsByLevelList == null || iarAssetsByLevelList.Count == 0) 
        {
            return null;
        }

        // The result is null only when the list is null or empty.
        return iarAssetsByLevelList[0];
    }

    public Sprite GetTagSelectedSprite(LCEnum.ProgramType programType, int levelOrder)
    {
        IARAssetsByLevel iarAssetsByLevel = GetIARAssetsByLevel(programType, levelOrder);
        if(iarAssetsByLevel != null) 
        {
            return iarAssetsByLevel.tagSelectedSprite;
        }

        return null;
    }

    public Sprite GetTagUnselectedSprite(LCEnum.ProgramType programType, int levelOrder)
    {
        // Every tab shares one unselected sprite, and the arguments are not used.
        return tagUnselectedSprite;
    }

    public Sprite GetLevelIconSprite(LCEnum.ProgramType programType, int levelOrder)
    {
        IARAssetsByLevel iarAssetsByLevel = GetIARAssetsByLevel(programType, levelOrder);
        if(iarAssetsByLevel != null) 
        {
            return iarAssetsByLevel.levelIconSprite;
        }

        return null;
    }

    public Sprite GetAvatarSprite(IAREnum.Grade grade)
    {
        // Grades 1 and 2 map to the first tier, 3 to 5 to the second, and 6 to 8 to the third;
        // None or any other value gets the dim avatar.
        switch(grade) 
        {
            case IAREnum.Grade.Grade1:
            case IAREnum.Grade.Grade2:
                return avatar_Level1;
            case IAREnum.Grade.Grade3:
            case IAREnum.Grade.Grade4:
            case IAREnum.Grade.Grade5:
                return avatar_Level2;
            case IAREnum.Grade.Grade6:
            case IAREnum.Grade.Grade7:
            case IAREnum.Grade.Grade8:
                return avatar_Level3;
            default:
                return avatar_Dim;
        }
    }

    public Sprite GetGradeColorLabelSprite(IAREnum.Grade grade)
    {
        switch(grade) 
        {
            case IAREnum.Grade.Grade1:
            case IAREnum.Grade.Grade2:
                return gradeColorLabel_Level1;
            case IAREnum.Grade.Grade3:
            case IAREnum.Grade.Grade4:
            case IAREnum.Grade.Grade5:
                return gradeColorLabel_Level2;
            case IAREnum.Grade.Grade6:
            case IAREnum.Grade.Grade7:
            case IAREnum.Grade.Grade8:
                return gradeColorLabel_Level3;
            default:
                // Unlike the avatar, an ungraded value shares the first tier's label instead of
                // getting a separate sprite.
                return gradeColorLabel_Level1;
        }
    }
}
