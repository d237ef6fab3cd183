/*
 * Drives one spaceman across a tile map through the steps of a coding puzzle.
 * PlayCommandDetailFlow picks a coroutine for each action situation. Each coroutine tweens
 * position or rotation, or waits, for a time divided by the game's animation speed, then calls
 * onFinished so the next step can run. PlayAnimation turns an AnimationType into animator
 * parameters and records currentAnimType, which it reads to skip a repeated Idle. InitPlayer picks
 * the gender model and the per-player suit materials, and trigger callbacks react to map objects
 * by collider name.
 */
using Dallatix.Core;
using static PLLog;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CRCollabPlayerController : PlayerCtrlBase {
    public enum AnimationType {
        Idle = 0,
        Walk = 1,
        Jump = 2,
        Turn = 3,
        Take = 4,
        Win = 5,
        Lose = 6,
    }

    public int playerNum;

    public Transform playerObject;
    private Animator animator;
    public Animator spaceSuitAnimator;
    public Animator characterStartAnimator;

    public AnimationType defaultAnimationType;
    public GameObject[] genderSpaceman;
    public SkinnedMeshRenderer spacemanHelmet;
    public SkinnedMeshRenderer spacemanUpper;
    public SkinnedMeshRenderer spacemanLower;
    public Material[] spacemanHelmetMaterials;
    public Material[] spacemanUpperMaterials;
    public Material[] spacemanLowerMaterials;

    private AnimationType currentAnimType;

    public Animator popupSignAnimator;
    [Space(10)] public AudioSource stepSound;

    /// <summary>
    /// Equals 1 / sin(135°), about 1.414, the same factor JumpForward divides by to size its arc.
    /// </summary>
    private float jumpMagnitude = (1 / (Mathf.Sin(135 * Mathf.Deg2Rad)));

    #region override functions

    /// <summary>
    /// Reads element 0 as an int and element 2 as a bool, so the array needs at least three entries
    /// of those types, or the index or cast throws; element 1 is not read here.
    /// </summary>
    public override void InitAdditionalConfig(params object[] additionalConfigArray)
    {
        playerNum = (int)additionalConfigArray[0];

        SetColliderActive((bool)additionalConfigArray[2]);
    }

    /// <summary>
    /// The Enter trigger fires only while characterStartAnimator is enabled, which
    /// SetCharacterStartAnimatorEnable controls.
    /// </summary>
    public override void ShowPlayer(){
        gameObject.SetActive(true);

        if (characterStartAnimator.enabled) {
            spaceSuitAnimator.SetTrigger("Enter");
        }
    }

    public override void HidePlayer(){
        gameObject.SetActive(false);
    }

    public override void SetPlayerToInitPos(){
        SetPlayerPos(initialPos);
        PlayAnimation(AnimationType.Idle);
    }

    /// <summary>
    /// StopAllCoroutines drops any pending onFinished callbacks and the popup coroutine, so the
    /// sign is switched off here explicitly. The Jump and Collect triggers and currentAnimType are
    /// left as they are.
    /// </summary>
    public override void StopPlayerAction(){
        StopAllCoroutines();
        GameUtil.instance.StartSingleAnim(spaceSuitAnimator, "Spaceman_Idle", null);
        spaceSuitAnimator.SetBool("Walk", false);
        spaceSuitAnimator.ResetTrigger("TurnRight");
        spaceSuitAnimator.ResetTrigger("TurnLeft");
        spaceSuitAnimator.SetBool("Fail", false);
        spaceSuitAnimator.ResetTrigger("FailTrigger");
        spaceSuitAnimator.ResetTrigger("Win");
        spaceSuitAnimator.SetBool("ForceIdle", false);

        popupSignAnimator.SetTrigger("SignOff");
    }

    public override void PlayCommand(CommandDetails.CommandActions commandActions, Action<PlayerCtrlEnum.AnimFinishStatus> onFinished = null) {

    }

    /// <summary>
    /// Each handled case calls onFinished when its animation ends. Forward wraps it to clear the
    /// Walk bool first, because the Idle branch of PlayAnimation only clears ForceIdle. A situation
    /// with no case starts nothing and never calls onFinished.
    /// </summary>
    protected override void PlayCommandDetailFlow(GameMapGeneralInfo.PlayerActionDetails playerActionDetails, Action onFinished) {
        switch (playerActionDetails.situation) {
            case GameMapGeneralInfo.PlayerActionSituation.Forward:
                StartCoroutine(MoveForward(playerActionDetails.destPos, isPlaySFX, delegate {
                    spaceSuitAnimator.SetBool("Walk", false);
                    onFinished?.Invoke();
                }));
                break;

            case GameMapGeneralInfo.PlayerActionSituation.RotateLeft:
                StartCoroutine(RotatePlayerAnimation(playerActionDetails.destPos.direction, true, onFinished));
                break;

            case GameMapGeneralInfo.PlayerActionSituation.RotateRight:
                StartCoroutine(RotatePlayerAnimation(playerActionDetails.destPos.direction, false, onFinished));
                break;

            case GameMapGeneralInfo.PlayerActionSituation.JumpUp:
            case GameMapGeneralInfo.PlayerActionSituation.JumpDown:
                StartCoroutine(JumpForward(playerActionDetails.destPos, onFinished));
                break;

            case GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal:
                CollectCollectable(true, onFinished);
                break;

            case GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal:
                CollectCollectable(false, onFinished);
                break;

            case GameMapGeneralInfo.PlayerActionSituation.FallToWater:
            case GameMapGeneralInfo.PlayerActionSituation.FallToGround:
            case GameMapGeneralInfo.PlayerActionSituation.HitWall:
            case GameMapGeneralInfo.PlayerActionSituation.JumpToSameLevel:
                if (popupSignAnimator) {
                    // The sign is shown for the same 0.8 / speed seconds that PlayWaitAnim waits,
                    // so both end together; at speed 2 that is 0.4 s.
                    StartCoroutine(PlayCannotWalkPopupSignCoroutine(0.8f / codingGameManager.GetAnimSpeed()));
                }
                StartCoroutine(PlayWaitAnim(onFinished));
                break;

            case GameMapGeneralInfo.PlayerActionSituation.Idle:
                StartCoroutine(PlayWaitAnim(onFinished));
                break;
        }
    }

    /// <summary>
    /// Only moves, turns and jumps change the stored position; collecting, failed moves and idle
    /// keep the player where it was.
    /// </summary>
    public override void UpdateCurrentPos(GameMapGeneralInfo.PlayerActionDetails playerActionDetails) {
        GameMapGeneralInfo.PlayerActionSituation situation = playerActionDetails.situation;
        if (situation != GameMapGeneralInfo.PlayerActionSituation.Forward &&
            situation != GameMapGeneralInfo.PlayerActionSituation.RotateRight &&
            situation != GameMapGeneralInfo.PlayerActionSituation.RotateLeft &&
            situation != GameMapGeneralInfo.PlayerActionSituation.JumpUp &&
            situation != GameMapGeneralInfo.PlayerActionSituation.JumpDown) {
            return;
        }

        UpdateCurrentPos(playerActionDetails.destPos);
    }

    /// <summary>
    /// Stopping first clears leftover walk, turn and fail parameters so the Win trigger is not
    /// overridden.
    /// </summary>
    public override void DoEndGameAction() {
        StopPlayerAction();
        PlayAnimation(AnimationType.Win);
    }

    public override bool CheckCurrentIfCondition(CommandDetails.IfTypeEnum ifType) {
        return GameMapManagerBase.Instance.CheckIfCondition(GetCurrentPos(), ifType);
    }
    #endregion

    /// <summary>
    /// PlayAnimation reads codingGameManager, which is handed to base.InitPlayer just before, so
    /// the base call must come first.
    /// </summary>
    public override void InitPlayer(CodingGameManagerBase codingGameManager, int playerId, GameMapGeneralInfo.PlayerPositionAndDirection initPos, bool isPlaySFX, int playerIndex = 0) {
        base.InitPlayer(codingGameManager, playerId, initPos, isPlaySFX, playerIndex);
        
        SetGenderAnimators();

        // isFirstAnim is needed because currentAnimType starts at 0, which is Idle, so a plain
        // Idle request on a fresh instance would be skipped.
        PlayAnimation(defaultAnimationType, true);

        if (spacemanHelmetMaterials != null && spacemanHelmetMaterials.Length > 0)
        {
            // Materials are picked by playerIndex modulo the array length; with 3 helmet
            // materials, playerIndex 4 uses index 1.
            int labHelmetIndex = playerIndex % spacemanHelmetMaterials.Length;

            // Renderer.materials returns a copy of the array, so the slots are written into a new
            // array and assigned back. Only slot 1 gets the player material, and every other slot
            // keeps its current material.
            Material[] labHelmetNewMaterialArray = new Material[spacemanHelmet.materials.Length];

            for (int materialIndex = 0; materialIndex < labHelmetNewMaterialArray.Length; materialIndex++)
            {
                if (materialIndex == 1)
                {
                    labHelmetNewMaterialArray[materialIndex] = spacemanHelmetMaterials[labHelmetIndex];
                }
                else
                {
                    labHelmetNewMaterialArray[materialIndex] = spacemanHelmet.materials[materialIndex];
                }
            }

            spacemanHelmet.materials = labHelmetNewMaterialArray;
        }

        if (spacemanUpperMaterials != null && spacemanUpperMaterials.Length > 0)
        {
            // Same scheme as the helmet, but slot 0 is the one replaced.
            int labUpperBodyIndex = playerIndex % spacemanUpperMaterials.Length;

            Material[] labUpperBodyNewMaterialArray = new Material[spacemanUpper.materials.Length];

            for (int materialIndex = 0; materialIndex < labUpperBodyNewMaterialArray.Length; materialIndex++)
            {
                if (materialIndex == 0)
                {
                    labUpperBodyNewMaterialArray[materialIndex] = spacemanUpperMaterials[labUpperBodyIndex];
                }
                else
                {
                    labUpperBodyNewMaterialArray[materialIndex] = spacemanUpper.materials[materialIndex];
                }
            }

            spacemanUpper.materials = labUpperBodyNewMaterialArray;
        }

        if (spacemanLower != null && spacemanLowerMaterials.Length > 0)
        {
            // Same scheme as the upper body, with slot 0 replaced by the indexed lower-body
            // material.
            int labLowerBodyIndex = playerIndex % spacemanLowerMaterials.Length;

            Material[] labLowerBodyNewMaterialArray = new Material[spacemanLower.materials.Length];

            for (int materialIndex = 0; materialIndex < labLowerBodyNewMaterialArray.Length; materialIndex++)
            {
                if (materialIndex == 0)
                {
                    labLowerBodyNewMaterialArray[materialIndex] = spacemanLowerMaterials[labLowerBodyIndex];
                }
                else
                {
                    labLowerBodyNewMaterialArray[materialIndex] = spacemanLower.materials[materialIndex];
                }
            }

            spacemanLower.materials = labLowerBodyNewMaterialArray;
        }
    }

    public void SetCharacterStartAnimatorEnable(bool isEnable) {
        characterStartAnimator.enabled = isEnable;
    }

    /// <summary>
    /// Needs a BoxCollider on this same GameObject, or GetComponent returns null and the call
    /// throws.
    /// </summary>
    public void SetColliderActive(bool isActive) {
        GetComponent<BoxCollider>().enabled = isActive;
    }

    /// <summary>
    /// Male and Undefined both use genderSpaceman[0] and any other gender uses genderSpaceman[1],
    /// so the array needs two entries.
    /// </summary>
    void SetGenderAnimators() {
        if (AccountManager.instance.UserGender == AccountManager.Gender.Male || AccountManager.instance.UserGender == AccountManager.Gender.Undefined)
        {
            genderSpaceman[0].SetActive(true);
            genderSpaceman[1].SetActive(false);
        }
        else 
        {
            genderSpaceman[0].SetActive(false);
            genderSpaceman[1].SetActive(true);
        }
    }

    /// <summary>
    /// currentPos is set from the initialPos field rather than the argument; in the one call here
    /// the two are the same.
    /// </summary>
    void SetPlayerPos(GameMapGeneralInfo.PlayerPositionAndDirection initPos) {
        transform.localPosition = GameMapManagerBase.Instance.ConvertToGameBaseCoor(initPos.position);
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(initPos.direction);

        currentPos = initialPos;
    }

    /// <summary>
    /// Plays Idle and holds for 0.8 / speed seconds, which is 0.8 s at speed 1 and 0.32 s at speed
    /// 2.5, to space out consecutive steps.
    /// </summary>
    IEnumerator PlayWaitAnim(Action onFinished = null) {
        float actionWaitTime = 0.8f / codingGameManager.GetAnimSpeed();

        PlayAnimation(AnimationType.Idle);

        //Wait a while between each event
        yield return new WaitForSeconds(actionWaitTime);
        onFinished?.Invoke();
    }

    /// <summary>
    /// Tweens from currentPos to destPos, so currentPos must still hold the starting tile when this
    /// starts. The facing snaps to the destination direction at once instead of turning.
    /// </summary>
    IEnumerator MoveForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, bool playWalkingSound, Action onFinished = null) {
        float startWalkingTime = Time.time;
        Position initialPos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);        
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(destPos.direction);

        float animationTime = 0.8f / codingGameManager.GetAnimSpeed();

        // Steps are heard only when the caller asks for them and the stored useSound preference is
        // exactly 1.
        if (playWalkingSound && PlayerPrefs.GetInt("useSound") == 1) {
            PlayStepSound();
        }

        PlayAnimation(AnimationType.Walk);

        // The map is told the start tile is being left before the tween begins.
        GameMapManagerBase.Instance.PostLeavingActionFromTile(initialPos);

        while ((Time.time - startWalkingTime) <= animationTime) {
            transform.localPosition = Vector3.Lerp(initialPosInMap, destPosInMap, (Time.time - startWalkingTime) / animationTime);
            yield return null;
        }

        // The loop can end one frame short of the target, so the position is snapped to the exact
        // destination.
        transform.localPosition = destPosInMap;
        PlayAnimation(AnimationType.Idle);
        onFinished?.Invoke();
    }

    /// <summary>
    /// Slerps from currentPos.direction, so currentPos must still hold the old facing when this
    /// starts. isTurnLeft only picks the animator trigger, not the rotation path.
    /// </summary>
    IEnumerator RotatePlayerAnimation(GameMapGeneralInfo.Direction destRotation, bool isTurnLeft, Action onFinished = null) {
        float startRotationTime = Time.time;
        Quaternion initialRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(currentPos.direction);
        Quaternion destRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(destRotation);

        float rotationAnimationTime = 0.8f / codingGameManager.GetAnimSpeed();
        PlayAnimation(AnimationType.Turn, false, isTurnLeft);

        while ((Time.time - startRotationTime) <= rotationAnimationTime) {
            playerObject.transform.localRotation = Quaternion.Slerp(initialRotationInMap, destRotationInMap, (Time.time - startRotationTime) / rotationAnimationTime);
            yield return null;
        }

        playerObject.transform.localRotation = destRotationInMap;
        PlayAnimation(AnimationType.Idle);
        onFinished?.Invoke();

        yield return null;
    }

    /// <summary>
    /// Each frame moves currentT units horizontally along destPos.direction, so it covers one unit
    /// over 0.65 / speed seconds. Height follows sin(3πt/4) scaled by jumpDeltaY = Δ / sin(135°).
    /// Going up by Δ = 0.5, jumpDeltaY ≈ 0.707, so the peak is 0.707 above the start at t = 2/3,
    /// and at t = 1 the factor is 0.707 × 0.707 ≈ 0.5, landing exactly on Δ.
    /// </summary>
    IEnumerator JumpForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, Action onFinished = null) {
        Position initialPos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);

        float tileDeltaY = Math.Abs(initialPosInMap.y - destPosInMap.y);
        float jumpDeltaY = tileDeltaY / Mathf.Sin(135 * Mathf.Deg2Rad);

        float startJumpingTime = Time.time;
        float jumpAnimationTime = 0.65f / codingGameManager.GetAnimSpeed();

        PlayAnimation(AnimationType.Jump);

        GameMapManagerBase.Instance.PostLeavingActionFromTile(initialPos);

        while ((Time.time - startJumpingTime) <= jumpAnimationTime) {
            float currentT = (Time.time - startJumpingTime) / jumpAnimationTime;
            float reverseT = 1.0f - currentT;

            float xPosInMap;
            float zPosInMap;
            switch (destPos.direction) {
                case GameMapGeneralInfo.Direction.Up:
                    xPosInMap = initialPosInMap.x;
                    zPosInMap = initialPosInMap.z + currentT;
                    break;
                case GameMapGeneralInfo.Direction.Down:
                    xPosInMap = initialPosInMap.x;
                    zPosInMap = initialPosInMap.z - currentT;
                    break;
                case GameMapGeneralInfo.Direction.Left:
                    xPosInMap = initialPosInMap.x - currentT;
                    zPosInMap = initialPosInMap.z;
                    break;
                // Any direction other than Up, Down or Left moves along positive x.
                default: // Direction.Right
                    xPosInMap = initialPosInMap.x + currentT;
                    zPosInMap = initialPosInMap.z;
                    break;
            }

            if (destPosInMap.y > initialPosInMap.y) {
                transform.localPosition = new Vector3(xPosInMap, initialPosInMap.y + Mathf.Sin(3 * Mathf.PI * (currentT / 4)) * jumpDeltaY, zPosInMap);
            } else {
                // The descent mirrors the climb with reverseT: at t = 0 it gives y0 − Δ + Δ = y0,
                // at t = 1 it gives y0 − Δ, and the peak comes early at t = 1/3. With equal
                // heights Δ is 0 and the path stays flat.
                transform.localPosition = new Vector3(xPosInMap, initialPosInMap.y - tileDeltaY + Mathf.Sin(3 * Mathf.PI * (reverseT / 4)) * jumpDeltaY, zPosInMap);
            }

            yield return null;
        }

        transform.localPosition = destPosInMap;
        PlayAnimation(AnimationType.Idle);
        onFinished?.Invoke();

        yield return null;
    }

    #region Commands
    /// <summary>
    /// A good crystal adds its star to the stage result at once, before its animation plays.
    /// </summary>
    void CollectCollectable(bool isGoodCrystal, Action onFinished = null) {
        if (isGoodCrystal) {
            LCStageResult.instance.AddStarCollect();
            StartCoroutine(CollectCrystalAnimation(onFinished));
        } else {
            StartCoroutine(CollectBadCrystalAnim(onFinished));
        }
    }

    /// <summary>
    /// If no collectable is on the current tile, it logs an error and still calls onFinished so the
    /// step flow does not stall. Otherwise it waits 0.5 s, a delay not scaled by speed, for the
    /// take animation before the crystal reacts.
    /// </summary>
    IEnumerator CollectCrystalAnimation(Action onFinished = null) {
        Position collectablePos = currentPos.position;
        CollectableItem collectableItem = GameMapManagerBase.Instance.GetCollectableItem(collectablePos);
        if (collectableItem == null) {
            Debug.LogError("Should not go to this case. Please check.");
            onFinished?.Invoke();
            yield break;
        }

        PlayAnimation(AnimationType.Take);

        yield return new WaitForSeconds(0.5f);

        collectableItem.CollectCrystal(true);

        float crystalAnimTime = 0.5f;
        // The shorter pause applies only when the speed equals exactly 2.5.
        if (codingGameManager.GetAnimSpeed() == 2.5f) {
            crystalAnimTime = 0.05f;
        }

        yield return new WaitForSeconds(crystalAnimTime);
       
        GameMapManagerBase.Instance.DestroyCollectable(collectablePos);

        // The crystal sound plays only for the local account whose PlayerNumber matches this
        // spaceman's playerNum.
        if (AccountManager.instance.PlayerNumber == playerNum) {
            AudioManager.instance.PlayGetCrystalSound();
        }

        onFinished?.Invoke();
        // The analytics event is logged one frame after onFinished has already handed control on.
        yield return null;

        PLLogManager.instance.logEvent("Button", TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "collect_good_crystal");
    }

    /// <summary>
    /// Same flow as the good crystal, with shorter waits (0.25 s, then 0.6 s or 0.3 s at speed
    /// 2.5). The item is not destroyed, and the event is logged right after onFinished, with no
    /// frame wait.
    /// </summary>
    IEnumerator CollectBadCrystalAnim(Action onFinished = null) {
        Position collectablePos = currentPos.position;
        CollectableItem collectableItem = GameMapManagerBase.Instance.GetCollectableItem(collectablePos);
        if (collectableItem == null) {
            Debug.LogError("Should not go to this case. Please check.");
            onFinished?.Invoke();
            yield break;
        }

        PlayAnimation(AnimationType.Take);

        yield return new WaitForSeconds(0.25f);

        collectableItem.CollectCrystal(false);

        float badCrystalAnimTime = 0.6f;
        if (codingGameManager.GetAnimSpeed() == 2.5f) {
            badCrystalAnimTime = 0.3f;
        }

        yield return new WaitForSeconds(badCrystalAnimTime);

        onFinished?.Invoke();

        PLLogManager.instance.logEvent("Button", TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "collect_bad_crystal");
    }

    IEnumerator PlayCannotWalkPopupSignCoroutine(float displayTime)
    {
        popupSignAnimator.SetTrigger("SignFail");
        yield return new WaitForSeconds(displayTime);
        popupSignAnimator.SetTrigger("SignOff");
    }
    #endregion // Commands

    /// <summary>
    /// Reacts to the names of the colliders entered. Every check runs independently, so a name
    /// matching several patterns triggers each matching action. "endPoint" must match exactly,
    /// while the others are case-sensitive substrings whose handlers read a component on the
    /// collider's parent.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.name.Equals("endPoint")) {
			CodingGameManagerBase.Instance.EndPointReached(this.playerId);
        }
        if (other.name.Contains("Fire")) {
            print("death by fire");
        }
        if (other.name.Contains("Switch")) {
            other.transform.parent.GetComponent<FloorSwitchesAndDoor>().SwitchHit();
        }
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal")) {
			other.transform.parent.GetComponent<CollectableItem>().crystalAnimator.Play("Crystal_Ready", -1, 0f);
        }
        if (other.name.Contains("magicBox")) {
            CollectableItem collectableItem = other.transform.parent.GetComponent<CollectableItem>();
            collectableItem.crystalObject.SetActive(true);
            collectableItem.crystalBox.SetActive(false);
        }
    }

    /// <summary>
    /// Leaving the end point or a crystal's trigger undoes what OnTriggerEnter did for it.
    /// </summary>
    void OnTriggerExit(Collider other) {
        if (other.name.Equals("endPoint")) {
            LCStageResult.instance.EndPointLeave();
        }
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal")) {
            other.transform.parent.GetComponent<CollectableItem>().ChangeBallToCrystal();
        }
    }

    /// <summary>
    /// Sets the animator speed on every call. Walk runs 1.275 times faster, so speed 2 gives 2.55.
    /// currentAnimType is recorded for trigger types too, so only a request for Idle right after
    /// Idle is skipped.
    /// </summary>
    void PlayAnimation(AnimationType type, bool isFirstAnim = false, bool isTurnLeft = false) {

        //If already idle, dont play the idle animation again
        if (!isFirstAnim && type == AnimationType.Idle && currentAnimType == type)
        {
            print("Already idle. Do not play animation again.");
            return;
        }

        float animSpeed = codingGameManager.GetAnimSpeed();
        spaceSuitAnimator.speed = animSpeed;

        switch (type)
        {
            // Only ForceIdle is cleared here, so callers that started walking must clear Walk
            // themselves.
            case AnimationType.Idle:
                spaceSuitAnimator.SetBool("ForceIdle", false);
                break;

            case AnimationType.Walk:
                spaceSuitAnimator.speed = 1.275f * animSpeed;
                spaceSuitAnimator.SetBool("Walk", true);
                break;

            case AnimationType.Jump:
                spaceSuitAnimator.SetTrigger("Jump");
                break;

            case AnimationType.Turn:
                if (isTurnLeft)
                {
                    spaceSuitAnimator.SetTrigger("TurnLeft");
                }
                else
                {
                    spaceSuitAnimator.SetTrigger("TurnRight");
                }
                break;

            case AnimationType.Take:
                spaceSuitAnimator.SetTrigger("Collect");
                break;

            case AnimationType.Win:
                spaceSuitAnimator.SetTrigger("Win");
                break;

            case AnimationType.Lose:
                spaceSuitAnimator.SetBool("Fail", true);
                spaceSuitAnimator.SetTrigger("FailTrigger");
                break;
        }

        currentAnimType = type;
    }

    void PlayStepSound() {
        stepSound.Play();
    }
}
