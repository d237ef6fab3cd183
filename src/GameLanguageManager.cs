/*
 * Applies the current language's font and words to an inspector-assigned array of UI Text labels,
 * and reapplies them each time LanguageManager raises its change event. Start subscribes and
 * applies once. OnDestroy unsubscribes so the static event stops calling into a destroyed
 * component. Every label is addressed by a hard-coded index, so the array order in the scene must
 * match the indices used here.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLanguageManager : MonoBehaviour
{
    public Text[] localizedLabels;

    private void Start()
    {
        // Subscribing first means later changes are picked up. The immediate call covers the
        // language already active at Start.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        Font f = LanguageManager.instance.GetFont();
        // Null slots are skipped only in this font pass. The text assignments below index slots
        // directly, so each slot they write must hold a Text.
        foreach (Text lb in this.localizedLabels) {
            if (lb != null) {
                lb.font = f;
            }
        }

        // Indices used run from 0 to 49, skipping 17 to 19, 28, 29 and 40. The array therefore
        // needs at least 50 entries outside ACG mode and at least 31 in it.
        this.localizedLabels[0].text = LanguageManager.instance.GetWord("NORTH");
        this.localizedLabels[1].text = LanguageManager.instance.GetWord("SOUTH");
        this.localizedLabels[2].text = LanguageManager.instance.GetWord("WEST");
        this.localizedLabels[3].text = LanguageManager.instance.GetWord("EAST");

        this.localizedLabels[4].text = LanguageManager.instance.GetWord("FORWARD");
        this.localizedLabels[5].text = LanguageManager.instance.GetWord("TURN_LEFT");
        this.localizedLabels[6].text = LanguageManager.instance.GetWord("TURN_RIGHT");
        this.localizedLabels[7].text = LanguageManager.instance.GetWord("JUMP");
        this.localizedLabels[8].text = LanguageManager.instance.GetWord("STOP");
        this.localizedLabels[9].text = LanguageManager.instance.GetWord("COLLECT");
        this.localizedLabels[10].text = LanguageManager.instance.GetWord("LOOP");
        this.localizedLabels[11].text = LanguageManager.instance.GetWord("MOVE");

        this.localizedLabels[12].text = LanguageManager.instance.GetWord("TRY_AGAIN");

        this.localizedLabels[13].text = LanguageManager.instance.GetWord("RESULT");

        string leaveMsg = LanguageManager.instance.GetWord("LEAVE_THE_GAME_SINGLE");
        // Single-player games keep the LEAVE_THE_GAME_SINGLE wording, while any other session
        // switches to LEAVE_THE_GAME.
        if (!GameDataCtx.isSinglePlayer)
        {
            leaveMsg = LanguageManager.instance.GetWord("LEAVE_THE_GAME");
        }
        this.localizedLabels[14].text = leaveMsg;
        this.localizedLabels[15].text = LanguageManager.instance.GetWord("RESUME");
        this.localizedLabels[16].text = LanguageManager.instance.GetWord("LEAVE");

        //Bubble icon
        this.localizedLabels[20].text = LanguageManager.instance.GetWord("RUN");
        this.localizedLabels[21].text = LanguageManager.instance.GetWord("RUN");
        this.localizedLabels[22].text = LanguageManager.instance.GetWord("STOP");
        this.localizedLabels[23].text = LanguageManager.instance.GetWord("START");

        this.localizedLabels[24].text = LanguageManager.instance.GetWord("GOOD_CRYSTAL");
        this.localizedLabels[25].text = LanguageManager.instance.GetWord("CAN_GO_LEFT");
        this.localizedLabels[26].text = LanguageManager.instance.GetWord("CAN_GO_RIGHT");
        this.localizedLabels[27].text = LanguageManager.instance.GetWord("CANT_GO_FORWARD");

        this.localizedLabels[30].text = LanguageManager.instance.GetWord("AR_REMIND_ARKIT");

        // In ACG mode the method stops here, so labels 31 and above keep whatever text they had,
        // though their font was still updated above.
        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ACG)
        {
            return;
        }
        this.localizedLabels[31].text = LanguageManager.instance.GetWord("PAUSED");
        this.localizedLabels[32].text = LanguageManager.instance.GetWord("WAIT_FOR_NEXT_TURN");
        this.localizedLabels[33].text = LanguageManager.instance.GetWord("GIVE_SOME_HINTS");
        this.localizedLabels[34].text = LanguageManager.instance.GetWord("HELP_YOUR_TEAMMATE");
        this.localizedLabels[35].text = LanguageManager.instance.GetWord("REACH_THE_GOAL");
        this.localizedLabels[36].text = LanguageManager.instance.GetWord("RESULT");
        this.localizedLabels[37].text = LanguageManager.instance.GetWord("MISSION");
        this.localizedLabels[38].text = LanguageManager.instance.GetWord("MISSION_SUCCESS");
        this.localizedLabels[39].text = LanguageManager.instance.GetWord("GOOD_JOB_ESCAPE_PLANET");
        
        this.localizedLabels[41].text = LanguageManager.instance.GetWord("WAITING_FOR_TEAMMATES");

        // Slots 42 to 45 each get READY and 46 to 47 each get MOVE as separate Text objects, so
        // every one must be assigned.
        this.localizedLabels[42].text = LanguageManager.instance.GetWord("READY");
        this.localizedLabels[43].text = LanguageManager.instance.GetWord("READY");
        this.localizedLabels[44].text = LanguageManager.instance.GetWord("READY");
        this.localizedLabels[45].text = LanguageManager.instance.GetWord("READY");
        this.localizedLabels[46].text = LanguageManager.instance.GetWord("MOVE");
        this.localizedLabels[47].text = LanguageManager.instance.GetWord("MOVE");

        // The translated word is followed by a space and the digit, giving the word plus " 1" here
        // and plus " 2" below.
        this.localizedLabels[48].text = LanguageManager.instance.GetWord("FUNCTION") + " 1";
        this.localizedLabels[49].text = LanguageManager.instance.GetWord("FUNCTION") + " 2";
    }
}
