/*
 * Shows tutorial text in an overlay with a typewriter effect, then, once the player closes it,
 * hands control to the tutorial step for the current scene and stage. OpenTutorialPanel shows the
 * overlay unless the LearningCenterLevel tutorial is already past state 2; SetTutorialTexts starts
 * the typing coroutine; CloseTutorialPanel first acts as a skip, then closes and dispatches. The
 * isShowAll flag links the typing coroutine and the close button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.Core;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the latest instance; other code reaches the panel through it.
    /// </summary>
    public static TutorialManager instance = null;

    public Text tutorialText;
    public GameObject overlay;
    public RectTransform entireFrame;

    /// <summary>
    /// Seconds before the first character appears.
    /// </summary>
    float firstTimeShowDelay = 0.4f;

    /// <summary>
    /// True once all text is on screen or a skip was requested; the coroutine checks it at each
    /// character and CloseTutorialPanel uses it to choose between skipping and closing.
    /// </summary>
    bool isShowAll = false;

    private void Awake()
    {
        TutorialManager.instance = this;
    }

    public void OpenTutorialPanel()
    {
        // When isShowTutorial is set the overlay always opens; otherwise, in the
        // LearningCenterLevel scene, a LearningCenterTutorialState above 2 keeps it closed.
        if (!GameDataCtx.isShowTutorial)
        {
            SceneMapping.Scene currentScene = GameUtil.GetCurrentSceneMappingScene();
            if (currentScene == SceneMapping.Scene.LearningCenterLevel )
            {
                if( AccountManager.Instance.LearningCenterTutorialState > 2)
                {
                    return;
                }
            }
        }

        overlay.SetActive(true);
    }

    public void AdjustFrameSize(bool goShorter)
    {
        if( goShorter)
        {
            // Only the width changes, 2100 when goShorter is true and 2350 otherwise; the height
            // is kept.
            entireFrame.sizeDelta = new Vector2(2100, entireFrame.sizeDelta.y);
        }
        else
        {
            entireFrame.sizeDelta = new Vector2(2350, entireFrame.sizeDelta.y);
        }
    }

    public void SetTutorialTexts(string tutorialText)
    {
        // A typing coroutine already running is not stopped here; CloseTutorialPanel's
        // StopAllCoroutines is what ends it.
        StartCoroutine(ShowTypingText(tutorialText));
    }

    IEnumerator ShowTypingText(string fullText)
    {
        // Cleared first so that the next close request skips the typing instead of closing the
        // panel.
        isShowAll = false;
        tutorialText.font = LanguageManager.Instance.GetFont();
        yield return new WaitForSeconds(firstTimeShowDelay);
        string tempText = "";
        // i runs to fullText.Length inclusive so the last step shows the whole string; e.g. "Hi"
        // shows "", "H", then "Hi", each followed by the typewriter delay.
        for (int i = 0; i <= fullText.Length; i++)
        {
            // When a skip arrives during a wait, the full text appears as soon as that wait ends.
            if( isShowAll)
            {
                tutorialText.text = fullText;
                break;
            }
            tempText = fullText.Substring(0, i);
            tutorialText.text = tempText;
            yield return new WaitForSeconds(GameDataConstant.typeWriterDelay);
        }
        // Marks typing finished so the next close request really closes.
        isShowAll = true;
    }

    public void CloseTutorialPanel()
    {
        // A close while text is still typing only requests the skip; the panel stays open until
        // the next close.
        if (!isShowAll)
        {
            isShowAll = true;
            return;
        }

        // The overlay stays open when the current tutorial step is not yet far enough:
        // LearningCenter mode in the LearningCenterLevel scene with tutorial state 0 and a manager
        // state of 4 or less, or MERS mode on stage 97 with a stage state below 4. The dispatch
        // below still runs either way.
        bool isSuccesfullyCloseTutorial = true;
        int chosenStageId = AccountManager.Instance.ChosenStageId;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            SceneMapping.Scene currentScene = GameUtil.GetCurrentSceneMappingScene();
            if (currentScene == SceneMapping.Scene.LearningCenterLevel && 
                AccountManager.Instance.LearningCenterTutorialState == 0)
            {
                if( LearningCenterTutorialManager.instance.GetTutorialState() <= 4)
                {
                    isSuccesfullyCloseTutorial = false;
                }
            }
        }else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            if(chosenStageId == 97)
            {
                if ( LCInGameTutorial.instance.GetLevel1Stage205State() < 4)
                {
                    isSuccesfullyCloseTutorial = false;
                }
            }
        }


        if (isSuccesfullyCloseTutorial)
        {
            overlay.SetActive(false);
        }

        // Stops the typing coroutine and any other coroutine on this component, then blanks the
        // text for the next message.
        StopAllCoroutines();
        tutorialText.text = "";
        // Reads the current scene to choose which tutorial continues; the checks run in order, so
        // the game-scene branch is reached only when the scene is none of the three mapped scenes.
        SceneMapping.Scene nextScene = GameUtil.GetCurrentSceneMappingScene();

        if (nextScene == SceneMapping.Scene.LevelMap)
        {
            // TutorialState is raised to 1 when it is 1 or below and left alone at 2 or more.
            if ( AccountManager.Instance.TutorialState <= 1 )
            {
                AccountManager.Instance.TutorialState = 1;
            }
        }
        else if (nextScene == SceneMapping.Scene.StageMap)
        {
            StageMapTutorial.instance.SetTutorialArrowActive(true);
        }
        else if (nextScene == SceneMapping.Scene.LearningCenterLevel)
        {
            LearningCenterTutorialManager.instance.LearningCenterTutorial();
        }
        else if (GameManager.CheckIsCurrentSceneGameScene())
        {
            // In a game scene the chosen stage id picks the in-game tutorial step; unlisted ids,
            // and modes other than LearningCenter and MERS, get none.
            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
            {
                // Some steps are reached by two ids, such as 50 and 363, and some by separate
                // branches: 299 and 10 both run Tut_1_07_02, and 302 and 106 both run Tut_2_05_03.
                if (chosenStageId == 289)
                {
                    LCInGameTutorial.instance.Tut_E_01_01();
                }
                else if (chosenStageId == 290)
                {
                    LCInGameTutorial.instance.Tut_E_01_02();
                }
                else if (chosenStageId == 291)
                {
                    LCInGameTutorial.instance.SetTutorialArrowIsActive(false, 0);
                }
                else if (chosenStageId == 299)
                {
                    LCInGameTutorial.instance.Tut_1_07_02();
                }
                else if (chosenStageId == 302)
                {
                    LCInGameTutorial.instance.Tut_2_05_03();
                }
                else if (chosenStageId == 50 || chosenStageId == 363 )
                {
                    // State 1 shows the hand and state 2 advances the tutorial; any other state
                    // does nothing.
                    int state = LCInGameTutorial.instance.GetLevelOneStageOneState();
                    if (state == 1)
                    {
                        LCInGameTutorial.instance.SetTutorialHand();
                    }
                    else if (state == 2)
                    {
                        LCInGameTutorial.instance.UpdateTutorialState();
                    }
                }
                else if (chosenStageId == 86 || chosenStageId == 364 )
                {
                    LCInGameTutorial.instance.SetTutorialHand();
                }
                else if (chosenStageId == 87 || chosenStageId == 365 )
                {
                    LCInGameTutorial.instance.SetTutorialHand();
                }
                else if (chosenStageId == 88 || chosenStageId == 366 )
                {
                    LCInGameTutorial.instance.Tut_1_01_04();
                }
                else if (chosenStageId == 1 || chosenStageId == 383 )
                {
                    LCInGameTutorial.instance.Tut_1_03_01();
                }
                else if (chosenStageId == 51 || chosenStageId == 391 )
                {
                    LCInGameTutorial.instance.Tut_1_04_01();
                }
                else if (chosenStageId == 6 || chosenStageId == 418 )
                {
                    LCInGameTutorial.instance.Tut_1_05_01();
                }
                else if (chosenStageId == 98 || chosenStageId == 421 )
                {
                    LCInGameTutorial.instance.Tut_1_05_04();
                }
                else if (chosenStageId == 10)
                {
                    LCInGameTutorial.instance.Tut_1_07_02();
                }
                else if (chosenStageId == 11)
                {
                    LCInGameTutorial.instance.Tut_1_07_03();
                }
                else if (chosenStageId == 360 )
                {
                    LCInGameTutorial.instance.Tut_1_08_01();
                }
                else if (chosenStageId == 81 )
                {
                    LCInGameTutorial.instance.Tut_1_08_03();
                }
                else if (chosenStageId == 155)
                {
                    // Same state check as for stages 50 and 363.
                    int state = LCInGameTutorial.instance.GetLevelOneStageOneState();
                    if (state == 1)
                    {
                        LCInGameTutorial.instance.SetTutorialHand();
                    }
                    else if (state == 2)
                    {
                        LCInGameTutorial.instance.UpdateTutorialState();
                    }
                }
                else if (chosenStageId == 156)
                {
                    LCInGameTutorial.instance.SetTutorialHand();
                }
                else if (chosenStageId == 157)
                {
                    LCInGameTutorial.instance.SetTutorialHand();
                }
                else if (chosenStageId == 8)
                {
                    LCInGameTutorial.instance.Tut_2_01_04();
                }
                else if (chosenStageId == 158)
                {
                    LCInGameTutorial.instance.Tut_2_01_05();
                }
                else if (chosenStageId == 71)
                {
                    LCInGameTutorial.instance.Tut_2_03_03();
                }
                else if (chosenStageId == 105 || chosenStageId == 440 )
                {
                    LCInGameTutorial.instance.Tut_2_05_02();
                }
                else if (chosenStageId == 106 || chosenStageId == 441 )
                {
                    LCInGameTutorial.instance.Tut_2_05_03();
                }
                else if (chosenStageId == 21 || chosenStageId == 462)
                {
                    LCInGameTutorial.instance.Tut_2_07_02();
                }
                else if (chosenStageId == 182 || chosenStageId == 495)
                {
                    LCInGameTutorial.instance.Tut_3_04_01();
                }
                else if (chosenStageId == 184 || chosenStageId == 497)
                {
                    LCInGameTutorial.instance.Tut_3_04_03();
                }
                else if (chosenStageId == 206 || chosenStageId == 520)
                {
                    LCInGameTutorial.instance.Tut_3_06_02();
                }
            }
            else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
            {

                // MERS mode uses its own ids, so 105 and 182 here run different steps from the
                // LearningCenter branches for those ids; stage 97 runs two steps in order.
                if (chosenStageId == 97)
                {
                    LCInGameTutorial.instance.Level1Stage205();
                    LCInGameTutorial.instance.LevelOneStageThirteenTutorial();
                }
                else if (chosenStageId == 102)
                {
                    LCInGameTutorial.instance.LevelEighteenTutorial();
                }
                else if (chosenStageId == 105)
                {
                    LCInGameTutorial.instance.LevelTwentyOneTutorial();
                }
                else if (chosenStageId == 119)
                {
                    LCInGameTutorial.instance.LevelOneStageThirtyFiveTutorial();
                }
                else if (chosenStageId == 161)
                {
                    LCInGameTutorial.instance.Level2Stage102();
                }
                else if (chosenStageId == 163)
                {
                    LCInGameTutorial.instance.LevelTwoStageNineTutorial();
                }
                else if (chosenStageId == 164)
                {
                    LCInGameTutorial.instance.LevelTwoStageTenTutorial();
                }
                else if (chosenStageId == 181)
                {
                    // Same step as stage 119.
                    LCInGameTutorial.instance.LevelOneStageThirtyFiveTutorial();
                }
                else if (chosenStageId == 182)
                {
                    LCInGameTutorial.instance.LevelTwoStageTwentyEight();
                }
                else if (chosenStageId == 206)
                {
                    LCInGameTutorial.instance.LevelTwoStageFiftyTwo();
                }

            }
        }
    }
}
