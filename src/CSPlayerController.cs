/*
 * Animates one spacesuit character on a tile map and reports back when each action has finished.
 * PlayCommandDetailFlow maps each action situation to a coroutine: walk, turn, collect, a timed
 * wait, or a walk followed by electrocution on an obstacle tile. Most of these call onFinished
 * when their animation ends. The coroutines move this transform and rotate playerObject using tile
 * coordinates converted by the map manager, with durations divided by the manager's animation
 * speed. PlayAnimation sets matching Animator parameters at that same speed. UpdateCurrentPos
 * records the destination separately, while trigger callbacks react by name to map objects the
 * collider touches.
 */
using System;
using System.Collections;
using Dallatix.Core;
using UnityEngine;

public class CSPlayerController : PlayerCtrlBase
{
    /// <summary>
    /// Set from the first additional config value; it is compared with
    /// AccountManager.instance.PlayerNumber so only the matching player plays the crystal pickup
    /// sound.
    /// </summary>
    public int playerNum;
    public Transform playerObject;
    public GameObject spacemanMovingObj;
    public Animator spaceSuitAnimator;
    public AnimationType defaultAnimationType;
    public SkinnedMeshRenderer spacemanHelmet;
    public SkinnedMeshRenderer spacemanUpper;
    /// <summary>
    /// Both arrays are picked by playerIndex modulo their length. For example, with 3 materials,
    /// playerIndex 4 selects index 1, so players beyond the array length reuse materials.
    /// </summary>
    public Material[] spacemanHelmetMaterials;
    public Material[] spacemanUpperMaterials;

    /// <summary>
    /// Holds the last type passed to PlayAnimation. It starts as Idle, the enum's zero value, and
    /// is read only to skip a repeated Idle request.
    /// </summary>
    private AnimationType currentAnimType;
    [Header("SFX")]
    public AudioSource audioSource;
    /// <summary>
    /// Index 0 is played as the step sound and index 1 as the electrocution sound, so the array
    /// needs at least two clips.
    /// </summary>
    public AudioClip[] sfxes;

    public override void InitAdditionalConfig(params object[] additionalConfigArray)
    {
        // Element 0 must be a boxed int and element 2 a boxed bool; element 1 is not read here.
        // Other types make the casts throw, and fewer than three elements throws an index error.
        playerNum = (int)(additionalConfigArray[0]);
        SetColliderActive((bool)(additionalConfigArray[2]));
    }

    public override void ShowPlayer()
    {
        gameObject.SetActive(true);
    }

    public override void HidePlayer()
    {
        gameObject.SetActive(false);
    }

    public override void SetPlayerToInitPos()
    {
        SetPlayerPos(initialPos);
    }

    public override void StopPlayerAction()
    {
        // Stopping the coroutines first means any in-flight move, turn or collect never reaches
        // its onFinished callback. The animator is then forced to idle with every trigger cleared,
        // so no stale trigger fires on the next action.
        StopAllCoroutines();
        GameUtil.instance.StartSingleAnim(spaceSuitAnimator, "Spaceman_Idle", null);
        spaceSuitAnimator.SetBool("Walk", false);
        spaceSuitAnimator.ResetTrigger("TurnRight");
        spaceSuitAnimator.ResetTrigger("TurnLeft");
        spaceSuitAnimator.SetBool("Fail", false);
        spaceSuitAnimator.ResetTrigger("FailTrigger");
        spaceSuitAnimator.ResetTrigger("Win");
        spaceSuitAnimator.SetBool("ForceIdle", false);
    }

    public override void PlayCommand(CommandDetails.CommandActions commandActions, Action<PlayerCtrlEnum.AnimFinishStatus> onFinished = null)
    {}
    
    protected override void PlayCommandDetailFlow(GameMapGeneralInfo.PlayerActionDetails playerActionDetails, Action onFinished)
    {
        switch (playerActionDetails.situation)
        {
            case GameMapGeneralInfo.PlayerActionSituation.Forward:
                // On an obstacle tile the game manager is told first and the character still walks
                // onto the tile. It is then electrocuted, and ResetPlayerBySteppingIntoTrap runs
                // instead of this method's onFinished.
                if (((CSGameMapManager)GameMapManagerBase.Instance).GetIsObstaclePosition(playerActionDetails.destPos.position)) //Player will trigger obstacle in front of them
                {
                    ((CSCodingGameManager)CodingGameManagerBase.Instance).ReachObstacle();
                    StartCoroutine(MoveForward(
                                 playerActionDetails.destPos,
                                isPlaySFX,
                                () =>
                                {
                                    StartCoroutine(ElectrocuteCharacterCoroutine((PlayerCtrlEnum.AnimFinishStatus status) =>
                                    {
                                        ((CSCodingGameManager)CodingGameManagerBase.Instance).ResetPlayerBySteppingIntoTrap();
                                    }));
                                }));
                }
                else
                {
                    StartCoroutine(MoveForward(
                                playerActionDetails.destPos,
                                isPlaySFX,
                                () =>
                                {
                                    // MoveForward leaves the Walk bool true, so it is cleared here
                                    // before the next action is signalled.
                                    spaceSuitAnimator.SetBool("Walk", false);
                                    onFinished?.Invoke();
                                }));
                }
                return;
        
            case GameMapGeneralInfo.PlayerActionSituation.RotateLeft:
                StartCoroutine(RotatePlayerAnimation(playerActionDetails.destPos.direction, true, onFinished));
                return;

            case GameMapGeneralInfo.PlayerActionSituation.RotateRight:
                StartCoroutine(RotatePlayerAnimation(playerActionDetails.destPos.direction, false, onFinished));
                return;
            
            // Only good crystals take this branch; CollectBadCrystal is handled below by the plain
            // timed wait.
            case GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal:
                CollectCollectable(true, onFinished);
                return;

            case GameMapGeneralInfo.PlayerActionSituation.FallToWater:
            case GameMapGeneralInfo.PlayerActionSituation.FallToGround:
            case GameMapGeneralInfo.PlayerActionSituation.HitWall:
            case GameMapGeneralInfo.PlayerActionSituation.JumpUp:
            case GameMapGeneralInfo.PlayerActionSituation.JumpDown:
            case GameMapGeneralInfo.PlayerActionSituation.JumpToSameLevel:
            case GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal:
            case GameMapGeneralInfo.PlayerActionSituation.Idle:
                //NOTE: Normal axis wait animation can handle those animations.
                StartCoroutine(PlayWaitAnim(onFinished));
                return;

            default:
                // Unlisted situations return without calling onFinished.
                return;
        }
    }

    public override void UpdateCurrentPos(GameMapGeneralInfo.PlayerActionDetails playerActionDetails)
    {
        // Only these situations copy destPos into currentPos; any other situation keeps the
        // previous tile and direction. MoveForward and RotatePlayerAnimation read currentPos as
        // their start when they begin. StartCoroutine runs their body up to the first yield at
        // once, so currentPos must still hold the origin at that moment.
        switch (playerActionDetails.situation)
        {
            case GameMapGeneralInfo.PlayerActionSituation.Forward:
            case GameMapGeneralInfo.PlayerActionSituation.RotateLeft:
            case GameMapGeneralInfo.PlayerActionSituation.RotateRight:
            case GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal:
            case GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal:
                UpdateCurrentPos(playerActionDetails.destPos);
                break;
        }
    }

    public override void DoEndGameAction()
    {
        StopPlayerAction();
        PlayAnimation(AnimationType.Win);
    }

    public override bool CheckCurrentIfCondition(CommandDetails.IfTypeEnum ifType)
    {
        // Delegates to the map manager using the tile recorded in currentPos, not the character's
        // animated transform.
        return GameMapManagerBase.Instance.CheckIfCondition(GetCurrentPos(), ifType);
    }
    
    public override void InitPlayer(CodingGameManagerBase codingGameManager, int playerId, GameMapGeneralInfo.PlayerPositionAndDirection initPos, bool isPlaySFX, int playerIndex = 0)
    {
        base.InitPlayer(codingGameManager, playerId, initPos, isPlaySFX, playerIndex);
        
        // isFirstAnim forces the default animation even when it is Idle. currentAnimType already
        // starts as Idle, so the repeat guard would otherwise skip it.
        PlayAnimation(defaultAnimationType, true);
        
        if (spacemanHelmetMaterials != null && spacemanHelmetMaterials.Length > 0)
        {
            var targetMatIndex = playerIndex % spacemanHelmetMaterials.Length;
            
            // Renderer.materials returns a copy of the array, so the loop builds a new one and
            // assigns it back. Only slot 1 takes the player material, and only when the helmet has
            // at least two slots.
            var transparentHelmetMaterials = new Material[spacemanHelmet.materials.Length];
            for (int b = 0; b < transparentHelmetMaterials.Length; b++)
            {
                if (b == 1)
                {
                    transparentHelmetMaterials[b] = spacemanHelmetMaterials[targetMatIndex];
                }
                else
                {
                    transparentHelmetMaterials[b] = spacemanHelmet.materials[b];
                }
            }
            spacemanHelmet.materials = transparentHelmetMaterials;
        }
        
        if (spacemanUpperMaterials != null && spacemanUpperMaterials.Length > 0)
        {
            var targetMatIndex = playerIndex % spacemanUpperMaterials.Length;
            
            var transparentUpperMaterials = new Material[spacemanUpper.materials.Length];
            for (int b = 0; b < transparentUpperMaterials.Length; b++)
            {
                // On the upper body, slot 0 takes the player material and the other slots keep
                // what the renderer already had.
                if (b == 0)
                {
                    transparentUpperMaterials[b] = spacemanUpperMaterials[targetMatIndex];
                }
                else
                {
                    transparentUpperMaterials[b] = spacemanUpper.materials[b];
                }
            }
            spacemanUpper.materials = transparentUpperMaterials;
        }
    }

    public void SetColliderActive(bool isActive)
    {
        // Requires a CapsuleCollider on spacemanMovingObj; GetComponent returns null otherwise and
        // this line throws.
        spacemanMovingObj.GetComponent<CapsuleCollider>().enabled = isActive;
    }
    
    #region Player Movement Animation

    private void SetPlayerPos(GameMapGeneralInfo.PlayerPositionAndDirection initPos)
    {
        // Position goes on this transform and rotation on the playerObject child, matching how the
        // movement coroutines animate them separately.
        transform.localPosition = GameMapManagerBase.Instance.ConvertToGameBaseCoor(initPos.position);
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(initPos.direction);
        currentPos = initialPos;
    }

    private IEnumerator PlayWaitAnim(Action onFinished = null)
    {
        // For example, at an animation speed of 2 the wait is 0.4 seconds.
        var animationTime = 0.8f / codingGameManager.GetAnimSpeed();
        yield return new WaitForSeconds(animationTime);
        
        onFinished?.Invoke();
    }
    
    private IEnumerator MoveForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, bool playWalkingSound, Action onFinished = null)
    {
        // Everything up to the first yield runs as soon as StartCoroutine is called. The start
        // tile, facing and timing are therefore captured from currentPos before the caller updates
        // it.
        var startWalkingTime = Time.time;
        var initialTilePos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(destPos.direction);
        
        var animationTime = 0.8f / codingGameManager.GetAnimSpeed();
        
        // PlayerPrefs.GetInt returns 0 for a missing key, so the step sound stays off until
        // "useSound" is stored as 1.
        if (playWalkingSound && PlayerPrefs.GetInt ("useSound") == 1)
        {
            PlayStepSound();
        }
        PlayAnimation(AnimationType.Walk);
        
        //Post leaving action from tile
        GameMapManagerBase.Instance.PostLeavingActionFromTile(initialTilePos);

        // The <= test can let the fraction pass 1 on the last frame. Vector3.Lerp clamps it, and
        // the assignment after the loop snaps exactly onto the destination.
        while (Time.time - startWalkingTime <= animationTime)
        {
            transform.localPosition = Vector3.Lerp(initialPosInMap, destPosInMap, (Time.time - startWalkingTime) / animationTime);
            yield return null;
        }
        transform.localPosition = destPosInMap;

        onFinished?.Invoke();
    }
    
    private IEnumerator RotatePlayerAnimation(GameMapGeneralInfo.Direction destRotation, bool isRotateLeft, Action onFinished = null)
    {
        var startRotationTime = Time.time;
        // Slerp takes the shorter arc between the two facings, so isRotateLeft only selects the
        // animator trigger, not the turning direction. Turns last 1 second divided by speed,
        // longer than the 0.8 of a step.
        Quaternion initialRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(currentPos.direction);
        Quaternion destRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(destRotation);
        
        var rotationAnimationTime = 1f / codingGameManager.GetAnimSpeed();
        PlayAnimation(AnimationType.Turn, false, isRotateLeft);

        while (Time.time - startRotationTime <= rotationAnimationTime)
        {
            playerObject.transform.localRotation = Quaternion.Slerp(initialRotationInMap, destRotationInMap, (Time.time - startRotationTime) / rotationAnimationTime);
            yield return null;
        }
        playerObject.transform.localRotation = destRotationInMap;

        // The callback fires at the snapped rotation, and the coroutine then ends one frame later.
        onFinished?.Invoke();
        
        yield return null;
    }

    private float jumpMagnitude = 1 / Mathf.Sin(2.3561945f);

    /// <summary>
    /// Horizontally the character advances by rate, covering one unit of local space along x or z
    /// over the jump. Right, and any direction not listed, moves along +x. The closing assignment
    /// snaps to destPosInMap whatever that unit spacing is.
    /// </summary>
    private IEnumerator JumpForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, Action onFinished = null)
    {
        var initialTilePos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);
        float tileDeltaY = Math.Abs(initialPosInMap.y - destPosInMap.y);
        float jumpDeltaY = tileDeltaY / Mathf.Sin(2.3561945f);
        var startJumpingTime = Time.time;
        var jumpAnimationTime = 0.65f / codingGameManager.GetAnimSpeed();
        PlayAnimation(AnimationType.Jump);
        
        //Post leaving action from tile
        GameMapManagerBase.Instance.PostLeavingActionFromTile(initialTilePos);
        
        while (Time.time - startJumpingTime <= jumpAnimationTime)
        {
            float rate = (Time.time - startJumpingTime) / jumpAnimationTime;
            float inverseRate = 1f - rate;
            float destX, destZ;

            switch (destPos.direction)
            {
                case GameMapGeneralInfo.Direction.Up:
                    destX = initialPosInMap.x;
                    destZ = initialPosInMap.z + rate;
                    break;
                case GameMapGeneralInfo.Direction.Down:
                    destX = initialPosInMap.x;
                    destZ = initialPosInMap.z - rate;
                    break;
                case GameMapGeneralInfo.Direction.Left:
                    destX = initialPosInMap.x - rate;
                    destZ = initialPosInMap.z;
                    break;
                default:
                    destX = initialPosInMap.x + rate;
                    destZ = initialPosInMap.z;
                    break;
            }
            
            // Rising jumps trace the sine arc upward from the start height. Falling jumps run the
            // same curve backwards through inverseRate, measured from the lower tile's height, so
            // both use one arc shape.
            if (destPosInMap.y > initialPosInMap.y) // from low to high place            
            {
                transform.localPosition = new Vector3(
                    destX,
                    (initialPosInMap.y + Mathf.Sin(3 * Mathf.PI * rate / 4) * jumpDeltaY),
                    destZ);
            }
            else // from high to low place
            {
                transform.localPosition = new Vector3(
                    destX,
                    (initialPosInMap.y - tileDeltaY + (Mathf.Sin(3 * Mathf.PI * inverseRate / 4) * jumpDeltaY)),
                    destZ);
            }
            yield return null;
        }
        
        transform.localPosition = destPosInMap;

        onFinished?.Invoke();

        yield return null;
    }

    private void CollectCollectable(bool isGoodCrystal, Action onFinished = null)
    {
        if (isGoodCrystal)
        {
            // The star count goes up as soon as the collection is requested, before the animation
            // or the crystal's removal.
            CSGameResult.Instance.AddStarCollect();
            StartCoroutine(CollectCrystalAnimation(onFinished));
        }
        else
        {
            StartCoroutine(CollectBadCrystalAnim(onFinished));
        }
    }

    private IEnumerator CollectCrystalAnimation(Action onFinished = null)
    {
        var collectablePos = currentPos.position;
        var collectableItem = GameMapManagerBase.Instance.GetCollectableItem(collectablePos);
        // A missing item is logged, and onFinished still runs so the action sequence does not
        // stall.
        if (collectableItem == null)
        {
            Debug.LogError("Should not go to this case. Please check.");
            onFinished?.Invoke();
            yield break;
        }

        PlayAnimation(AnimationType.Take);
        
        //Wait time to die
        yield return new WaitForSeconds(0.917f / codingGameManager.GetAnimSpeed());

        collectableItem.CollectCrystal(true);
            
        var customAnimationTimeIncrease = 0.5f;
        // This is an exact float comparison, so the shorter 0.05-second tail applies only when the
        // speed is exactly 2.5. Otherwise 0.5 seconds is added, unscaled.
        if (codingGameManager.GetAnimSpeed() == 2.5f)
        {
            customAnimationTimeIncrease = 0.05f;
        }
        
        yield return new WaitForSeconds(customAnimationTimeIncrease);

        // Removal happens after the crystal's own collect animation and the extra wait, so the
        // item stays visible while it plays.
        GameMapManagerBase.Instance.DestroyCollectable(collectablePos);

        if (AccountManager.instance.PlayerNumber == playerNum)
        {
            AudioManager.instance.PlayGetCrystalSound();
        }
        
        onFinished?.Invoke();

        yield return null;
        
        // The analytics event is sent one frame after onFinished, so it is still logged once the
        // next action has begun.
        PLLogManager.instance.logEvent ("Button", PLLog.TouchEventType.TouchEventTypeTouchUp
            , UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "collect_good_crystal");
    }

    private IEnumerator CollectBadCrystalAnim(Action onFinished = null)
    {
        Position badCrystalPos = currentPos.position;
        var collectableItem = GameMapManagerBase.Instance.GetCollectableItem(badCrystalPos);
        if (collectableItem == null)
        {
            Debug.LogError("Should not go to this case. Please check.");
            onFinished?.Invoke();
            yield break;
        }

        PlayAnimation(AnimationType.Take);
        // Unlike the good crystal, this wait is fixed at 0.25 seconds and not scaled by speed. The
        // item is never destroyed here.
        yield return new WaitForSeconds(0.25f);
        //Wait time to destroy
        
        collectableItem.CollectCrystal(false);
            
        var customAnimationTimeIncrease = 0.6f;
        
        if (codingGameManager.GetAnimSpeed() == 2.5f)
        {
            customAnimationTimeIncrease = 0.3f;
        }
        
        yield return new WaitForSeconds(customAnimationTimeIncrease);

        onFinished?.Invoke();
        
        PLLogManager.instance.logEvent ("Button", PLLog.TouchEventType.TouchEventTypeTouchUp
            , UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "collect_bad_crystal");
    }

    /// <summary>
    /// The death sequence waits a fixed 3 seconds, unaffected by animation speed, and always
    /// reports the Reset status.
    /// </summary>
    private IEnumerator ElectrocuteCharacterCoroutine(Action<PlayerCtrlEnum.AnimFinishStatus> onFinished = null)
    {
        PlayElectrocuteSound();
        spaceSuitAnimator.SetBool("Walk", false);

        spaceSuitAnimator.SetTrigger("Die");
        GetComponent<AudioSource>().Play();

        //Wait time to die
        yield return new WaitForSeconds(3.0f);

        onFinished?.Invoke(PlayerCtrlEnum.AnimFinishStatus.Reset);
    }
    #endregion Player Movement Animation

    private void OnTriggerEnter(Collider other)
    {
        // Matching is by substring of the other collider's name, so any object whose name contains
        // these words qualifies. The Switch, crystal and magicBox cases expect the component on
        // the collider's parent and throw if it is missing.
        if (other.name.Contains("Fire"))
        {
            print("death by fire");
        }
        if (other.name.Contains("Switch"))
        {
            other.transform.parent.GetComponent<FloorSwitchesAndDoor>().SwitchHit();
        }
        
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal"))
        {
            // Play with layer -1 and normalized time 0 restarts "Crystal_Ready" from its first
            // frame each time the character enters.
            other.transform.parent.GetComponent<CollectableItem>().crystalAnimator.Play("Crystal_Ready", -1, 0);
        }

        if (other.name.Contains("magicBox"))
        {
            CollectableItem collectable = other.transform.parent.GetComponent<CollectableItem>();
            // The box is swapped for the crystal it holds, so the crystal shows once the character
            // reaches the box.
            collectable.crystalObject.SetActive(true);
            
            collectable.crystalBox.SetActive(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal"))
        {
            // Leaving a crystal's trigger hands the visual change to
            // CollectableItem.ChangeBallToCrystal.
            other.transform.parent.GetComponent<CollectableItem>().ChangeBallToCrystal();
        }
    }

    public enum AnimationType
    {
        Idle,
        Walk,
        Jump,
        Turn,
        Take,
        Win,
        Lose,
    }
    private void PlayAnimation(AnimationType type, bool isFirstAnim = false, bool isTurnLeft = false)
    {
        // Only a repeated Idle is skipped; every other type re-fires its parameter even when it
        // matches the previous type.
        if (!isFirstAnim && type == AnimationType.Idle && currentAnimType == type)
        {
            Debug.Log("Already idle. Do not play animation again.");
            return;
        }

        var speedRate = codingGameManager.GetAnimSpeed();
        // Animator speed follows the same speed value that divides the coroutine durations, so
        // clips and movement stay in step.
        spaceSuitAnimator.speed = speedRate;
        switch (type)
        {
            case AnimationType.Idle:
                spaceSuitAnimator.SetBool("ForceIdle", false);
                break;
            case AnimationType.Walk:
                spaceSuitAnimator.SetBool("Walk", true);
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
            case AnimationType.Jump:
            // Jump and Lose share one branch that sets both the Fail bool and FailTrigger.
            case AnimationType.Lose:
                spaceSuitAnimator.SetBool("Fail", true);
                spaceSuitAnimator.SetTrigger("FailTrigger");
                break;
        }

        currentAnimType = type;
    }


    #region SFX
    
    private void PlayStepSound()
    {
        // Step and electrocution share one AudioSource, so each call cuts off whatever clip was
        // playing before swapping in its own.
        audioSource.Stop();
        audioSource.clip = sfxes[0];
        audioSource.Play();
    }
        
    private void PlayElectrocuteSound()
    {
        audioSource.Stop();
        audioSource.clip = sfxes[1];
        audioSource.Play();
    }

    #endregion
}
