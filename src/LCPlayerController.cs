/*
 * Drives one animated spaceman on a tile-based map, turning each player action it is handed into a
 * timed coroutine for walking, turning, jumping, collecting a crystal or waiting.
 * PlayCommandDetailFlow picks the coroutine by the action's situation. Each coroutine moves the
 * transform, plays matching states on both the body animator and the suit animator through
 * PlayAnimation, and finally calls onFinished, after which the base class stores the new position.
 * Coroutines read currentPos as their start, so it must still hold the pre-action position while
 * they run. Durations shrink as the manager's animation speed grows, and trigger callbacks react
 * to map objects by name.
 */
using System.Collections;
using UnityEngine;

public class LCPlayerController : PlayerCtrlBase
{
    public enum AnimationType
    {
        Idle,
        Walk,
        Jump,
        Turn,
        Take,
        Win,
        Lose
    }

    public GameObject headArrow;
    /// <summary>
    /// Compared with AccountManager's PlayerNumber so that only the matching player hears the
    /// crystal pickup sound; set from InitAdditionalConfig.
    /// </summary>
    public int playerNum;
    public Transform playerObject;
    Animator animator;
    /// <summary>
    /// Shared by both body models; SetGenderAnimators swaps its controller, and PlayAnimation
    /// drives it with the same state names and speed as the body animator.
    /// </summary>
    public Animator spaceSuitAnimator;
    public AnimationType defaultAnimationType;
    /// <summary>
    /// Index 0 is used when the account gender is Male or Undefined and index 1 otherwise, so this
    /// array and the two below need at least two entries each.
    /// </summary>
    public GameObject[] genderSpaceman;
    public Animator[] genderAnimator;
    public RuntimeAnimatorController[] genderRuntimeAnimators;

    public SkinnedMeshRenderer spacemanHelmet;
    public SkinnedMeshRenderer spacemanUpper;
    /// <summary>
    /// Palettes indexed by playerIndex modulo their length in InitPlayer; the helmet palette fills
    /// renderer slot 1 and the upper palette fills slot 0.
    /// </summary>
    public Material[] spacemanHelmetMaterials;
    public Material[] spacemanUpperMaterials;
    /// <summary>
    /// Starts at the enum default, Idle, which is why InitPlayer passes isFirstAnim for its first
    /// forced animation.
    /// </summary>
    AnimationType currentAnimType;

    /// <summary>
    /// Optional; when null, the cannot-walk sign is simply not shown.
    /// </summary>
    public Animator popupSignAnimator;
    private float jumpMagnitude = 1 / Mathf.Sin(3 * Mathf.PI / 4);

    [Space(10)]
    public AudioSource stepSound;

    // Public function ******************************************************* //
    #region Public function
    public override void InitAdditionalConfig(params object[] additionalConfigArray)
    {
        // Expects at least three entries in this order: an int player number, a bool for the head
        // arrow and a bool for the collider; a shorter array or other types throw at the index or
        // the cast.
        playerNum = (int)additionalConfigArray[0];
        headArrow.SetActive((bool)additionalConfigArray[1]);
        SetColliderActive((bool)additionalConfigArray[2]);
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
        // On the first call, made from InitPlayer, the Idle request is skipped by PlayAnimation's
        // repeat guard because currentAnimType already defaults to Idle; InitPlayer then forces
        // the default animation.
        SetPlayerPos(initialPos);
        PlayAnimation(AnimationType.Idle);
    }

    public override void StopPlayerAction()
    {
        // Halts every coroutine on this component, the popup sign's included; interrupted actions
        // never call onFinished, so currentPos keeps the last completed position while the
        // transform may stay mid-move.
        StopAllCoroutines();
    }

    // Deprecated
    public override void PlayCommand(CommandDetails.CommandActions commandActions, System.Action<PlayerCtrlEnum.AnimFinishStatus> onFinished = null)
    {

    }
    #endregion Public function
    // Public function ******************************************************* //

    protected override void PlayCommandDetailFlow(GameMapGeneralInfo.PlayerActionDetails playerActionDetails, System.Action onFinished)
    {
        // Unless stopped, every listed case reaches onFinished exactly once, through a coroutine
        // or CollectCollectable; the base PlayCommand supplies a callback that updates currentPos
        // before notifying the caller.
        switch (playerActionDetails.situation)
        {
            case GameMapGeneralInfo.PlayerActionSituation.Forward:
                {
                    StartCoroutine(MoveForward(playerActionDetails.destPos, isPlaySFX, onFinished));
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.RotateLeft:
            case GameMapGeneralInfo.PlayerActionSituation.RotateRight:
                {
                    // Only the destination direction is used here; the starting facing comes from
                    // currentPos.
                    StartCoroutine(RotatePlayerAnimation(playerActionDetails.destPos.direction, onFinished));
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.JumpUp:
            case GameMapGeneralInfo.PlayerActionSituation.JumpDown:
                {
                    StartCoroutine(JumpForward(playerActionDetails.destPos, onFinished));
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.CollectGoodCrystal:
                {
                    CollectCollectable(true, onFinished);
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.CollectBadCrystal:
                {
                    CollectCollectable(false, onFinished);
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.HitWall:
            case GameMapGeneralInfo.PlayerActionSituation.JumpToSameLevel:
            case GameMapGeneralInfo.PlayerActionSituation.FallToWater:
            case GameMapGeneralInfo.PlayerActionSituation.FallToGround:
                {
                    // The sign runs alongside the wait and is not tied to onFinished, so the next
                    // action can start while the sign is still up for its 2.1 seconds.
                    if (popupSignAnimator)
                    {
                        StartCoroutine(PlayCannotWalkPopupSignCoroutine());
                    }
                    // Blocked or failed moves leave the player on its tile; the wait keeps the
                    // command rhythm at 0.8 / speed seconds.
                    StartCoroutine(PlayWaitAnim(onFinished));
                    break;
                }
            case GameMapGeneralInfo.PlayerActionSituation.Idle:
                {
                    StartCoroutine(PlayWaitAnim(onFinished));
                    break;
                }
        }
    }

    public override void UpdateCurrentPos(GameMapGeneralInfo.PlayerActionDetails playerActionDetails)
    {
        // Only moves and turns change currentPos; collecting, waiting, hitting a wall or falling
        // leave it as it was, so later conditions and collects use the same tile.
        if (playerActionDetails.situation == GameMapGeneralInfo.PlayerActionSituation.Forward
            || playerActionDetails.situation == GameMapGeneralInfo.PlayerActionSituation.JumpUp
            || playerActionDetails.situation == GameMapGeneralInfo.PlayerActionSituation.JumpDown
            || playerActionDetails.situation == GameMapGeneralInfo.PlayerActionSituation.RotateLeft
            || playerActionDetails.situation == GameMapGeneralInfo.PlayerActionSituation.RotateRight)
        {
            UpdateCurrentPos(playerActionDetails.destPos);
        }
    }

    // End game flow ******************************************************* //
    #region End game flow
    public override void DoEndGameAction()
    {
        // Coroutines are stopped first because a running move would end by playing Idle and
        // overwrite Win.
        StopPlayerAction();
        PlayAnimation(AnimationType.Win);
    }
    #endregion End game flow
    // End game flow ******************************************************* //

    public override bool CheckCurrentIfCondition(CommandDetails.IfTypeEnum ifType)
    {
        // Uses currentPos, which reflects the last finished action, not motion still in progress.
        return GameMapManagerBase.Instance.CheckIfCondition(GetCurrentPos(), ifType);
    }

    // Initialization ******************************************************* //
    #region Initialization
    public override void InitPlayer(CodingGameManagerBase codingGameManager, int playerId, GameMapGeneralInfo.PlayerPositionAndDirection initPos, bool isPlaySFX, int playerIndex = 0)
    {
        // The base stores codingGameManager before calling SetPlayerToInitPos, and PlayAnimation
        // needs it for the speed.
        base.InitPlayer(codingGameManager, playerId, initPos, isPlaySFX, playerIndex);

        SetGenderAnimators();

        // isFirstAnim bypasses the repeat-Idle guard, so the default animation plays even when it
        // is Idle.
        PlayAnimation(defaultAnimationType, true);

        //Init player material
        if (spacemanHelmetMaterials != null && spacemanHelmetMaterials.Length > 0)
        {
            // For example, with three helmet materials, playerIndex 4 picks index 1, so colours
            // repeat every three players.
            int matIndex = playerIndex % spacemanHelmetMaterials.Length;
            // The array is rebuilt and assigned back whole because Unity's materials getter
            // returns a copy; slot 1 gets the palette entry and the other slots keep their current
            // material, so a helmet with fewer than two slots is left unchanged.
            Material[] spaceHelmetMaterials = new Material[spacemanHelmet.materials.Length];
            for (int i = 0; i < spaceHelmetMaterials.Length; i++)
            {
                if (i == 1) { spaceHelmetMaterials[i] = spacemanHelmetMaterials[matIndex]; }
                else { spaceHelmetMaterials[i] = spacemanHelmet.materials[i]; }
            }
            spacemanHelmet.materials = spaceHelmetMaterials;
        }
        if (spacemanUpperMaterials != null && spacemanUpperMaterials.Length > 0)
        {
            int matIndex = playerIndex % spacemanUpperMaterials.Length;
            Material[] spaceUpperMaterials = new Material[spacemanUpper.materials.Length];
            for (int i = 0; i < spaceUpperMaterials.Length; i++)
            {
                // The upper body colour goes in slot 0, unlike the helmet's slot 1.
                if (i == 0) { spaceUpperMaterials[i] = spacemanUpperMaterials[matIndex]; }
                else { spaceUpperMaterials[i] = spacemanUpper.materials[i]; }
            }
            spacemanUpper.materials = spaceUpperMaterials;
        }
    }

    public void SetColliderActive(bool isActive)
    {
        // Needs a BoxCollider on this GameObject; disabling it also stops the trigger callbacks
        // below.
        GetComponent<BoxCollider>().enabled = isActive;
    }

    void SetGenderAnimators()
    {
        // Male and Undefined both select the first model and any other gender selects the second;
        // PlayAnimation repeats this check on every call.
        if (Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Male ||
            Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Undefined)
        {
            genderSpaceman[0].SetActive(true);
            genderSpaceman[1].SetActive(false);
            animator = genderAnimator[0];
            spaceSuitAnimator.runtimeAnimatorController = genderRuntimeAnimators[0];
        }
        else
        {
            genderSpaceman[0].SetActive(false);
            genderSpaceman[1].SetActive(true);
            animator = genderAnimator[1];
            spaceSuitAnimator.runtimeAnimatorController = genderRuntimeAnimators[1];
        }
    }
    #endregion Initialization
    // Initialization ******************************************************* //

    // Movement ******************************************************* //
    #region Movement
    void SetPlayerPos(GameMapGeneralInfo.PlayerPositionAndDirection initPos)
    {
        // The grid position is converted to local coordinates by the map manager; rotation goes on
        // the child playerObject, so the root transform carries only position, and currentPos is
        // reset to initialPos.
        transform.localPosition = GameMapManagerBase.Instance.ConvertToGameBaseCoor(initPos.position);
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(initPos.direction);
        currentPos = initialPos;
    }

    IEnumerator PlayWaitAnim(System.Action onFinished = null)
    {
        // For example, speed 2 gives a 0.4 second wait.
        float animationTime = 0.8f / codingGameManager.GetAnimSpeed();
        PlayAnimation(AnimationType.Idle);
        yield return new WaitForSeconds(animationTime);
        if (onFinished != null)
        {
            onFinished();
        }
    }

    IEnumerator MoveForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, bool playWalkingSound, System.Action onFinished = null)
    {
        float startWalkingTime = Time.time;

        // The start tile comes from currentPos, which the base class updates only after
        // onFinished, so here it still holds the tile before the move.
        Position cachedPos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);

        // Facing snaps to the destination direction at once; walking has no turn phase.
        playerObject.transform.localRotation = GameMapGeneralInfo.GetPlayerRotationQuaternion(destPos.direction);
        float animationTime = 0.8f / codingGameManager.GetAnimSpeed();

        // PlayerPrefs.GetInt returns 0 for a missing key, so the step sound stays off unless
        // useSound was stored as 1.
        if (playWalkingSound == true && PlayerPrefs.GetInt("useSound") == 1) { PlayStepSound(); }
        PlayAnimation(AnimationType.Walk);

        // The map is told the start tile is being left before the motion begins.
        GameMapManagerBase.Instance.PostLeavingActionFromTile(cachedPos);
        while (Time.time - startWalkingTime <= animationTime)
        {
            // The fraction can pass 1 on the last frame, but Vector3.Lerp clamps it, and the line
            // after the loop snaps to the exact destination.
            transform.localPosition = Vector3.Lerp(initialPosInMap, destPosInMap, (Time.time - startWalkingTime) / animationTime);
            yield return null;
        }
        transform.localPosition = destPosInMap;

        PlayAnimation(AnimationType.Idle);

        if (onFinished != null)
        {
            onFinished();
        }
    }

    IEnumerator RotatePlayerAnimation(GameMapGeneralInfo.Direction destRotation, System.Action onFinished = null)
    {
        float startRotationTime = Time.time;

        // Starts from the direction stored in currentPos rather than the transform's current
        // rotation.
        Quaternion initialRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(currentPos.direction);
        Quaternion destRotationInMap = GameMapGeneralInfo.GetPlayerRotationQuaternion(destRotation);
        float rotationAnimationTime = 0.8f / codingGameManager.GetAnimSpeed();

        PlayAnimation(AnimationType.Turn);

        while (Time.time - startRotationTime <= rotationAnimationTime)
        {
            // Quaternion.Slerp clamps the fraction, and the final facing is set exactly after the
            // loop.
            playerObject.transform.localRotation = Quaternion.Slerp(initialRotationInMap, destRotationInMap, (Time.time - startRotationTime) / rotationAnimationTime);
            yield return null;
        }
        playerObject.transform.localRotation = destRotationInMap;

        PlayAnimation(AnimationType.Idle);

        if (onFinished != null)
        {
            onFinished();
        }
        yield return null;
    }

    IEnumerator JumpForward(GameMapGeneralInfo.PlayerPositionAndDirection destPos, System.Action onFinished = null)
    {
        Position cachedPos = currentPos.position;
        Vector3 initialPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(currentPos.position);
        Vector3 destPosInMap = GameMapManagerBase.Instance.ConvertToGameBaseCoor(destPos.position);
        float tileDeltaY = System.Math.Abs((initialPosInMap.y - destPosInMap.y));
        // The arc is a sine over three quarters of a half period: sin(3π/4) ≈ 0.707, so for a
        // one-unit height step jumpDeltaY ≈ 1.414 and the curve peaks about 0.414 above the higher
        // tile before settling on it.
        float jumpDeltaY = tileDeltaY / Mathf.Sin(3f * Mathf.PI / 4);
        float startJumpingTime = Time.time;

        // Jumps are shorter than walks: 0.65 seconds at speed 1 and 0.26 seconds at speed 2.5.
        float jumpAnimationTime = 0.65f / codingGameManager.GetAnimSpeed();

        PlayAnimation(AnimationType.Jump);

        GameMapManagerBase.Instance.PostLeavingActionFromTile(cachedPos);
        while (Time.time - startJumpingTime <= jumpAnimationTime)
        {
            float currentJumpTime = (Time.time - startJumpingTime) / jumpAnimationTime;
            float currentJumpTimeOppo = 1 - currentJumpTime;

            float xVal, zVal;
            // Horizontal travel grows linearly from 0 to 1 local unit along the destination
            // direction; Right and any other direction fall to the default case.
            switch (destPos.direction)
            {
                case GameMapGeneralInfo.Direction.Up:
                    {
                        xVal = initialPosInMap.x;
                        zVal = initialPosInMap.z + currentJumpTime;
                        break;
                    }
                case GameMapGeneralInfo.Direction.Down:
                    {
                        xVal = initialPosInMap.x;
                        zVal = initialPosInMap.z - currentJumpTime;
                        break;
                    }
                case GameMapGeneralInfo.Direction.Left:
                    {
                        xVal = initialPosInMap.x - currentJumpTime;
                        zVal = initialPosInMap.z;
                        break;
                    }
                default:
                    {
                        xVal = initialPosInMap.x + currentJumpTime;
                        zVal = initialPosInMap.z;
                        break;
                    }
            }
            if (destPosInMap.y > initialPosInMap.y)
            {
                // Going up, t = 0 gives the start height and t = 1 gives start + sin(3π/4) ·
                // jumpDeltaY = start + tileDeltaY, with the peak at t = 2/3.
                transform.localPosition = new Vector3(xVal, initialPosInMap.y + Mathf.Sin(3f * Mathf.PI * currentJumpTime / 4) * jumpDeltaY, zVal);
            }
            else
            {
                // Going down, the same curve is mirrored in time from the lower tile, so the peak
                // comes at t = 1/3 and t = 1 lands on the lower height.
                transform.localPosition = new Vector3(xVal, (initialPosInMap.y - tileDeltaY) + Mathf.Sin(3f * Mathf.PI * currentJumpTimeOppo / 4) * jumpDeltaY, zVal);
            }
            yield return null;
        }
        // Snaps to the exact destination so the last frame's fraction leaves no gap.
        transform.localPosition = destPosInMap;

        PlayAnimation(AnimationType.Idle);

        if (onFinished != null)
        {
            onFinished();
        }
        yield return null;
    }
    #endregion Movement
    // Movement ******************************************************* //

    // Resource collecting ******************************************************* //
    #region Crystal collection
    void CollectCollectable(bool isGoodCrystal, System.Action onFinished = null)
    {
        if (isGoodCrystal)
        {
            // The star is counted right away, before the animation coroutine starts.
            LCStageResult.instance.AddStarCollect();
            StartCoroutine(CollectCrystalAnimation(onFinished));
        }
        else
        {
            StartCoroutine(CollectBadCrystalAnim(onFinished));
        }
    }

    IEnumerator CollectCrystalAnimation(System.Action onFinished = null)
    {
        // Collect actions do not move the player, so currentPos is the tile that holds the item.
        Position collectablePos = currentPos.position;
        CollectableItem collectableItem = GameMapManagerBase.Instance.GetCollectableItem(collectablePos);
        if (collectableItem == null)
        {
            Debug.LogError("Should not go to this case. Please check.");
            // onFinished is still called so the command sequence keeps going.
            if (onFinished != null)
            {
                onFinished();
            }
            yield break;
        }

        PlayAnimation(AnimationType.Take);

        yield return new WaitForSeconds(0.5f);

        // The item reacts half a second into the take animation.
        collectableItem.CollectCrystal(true);

        float pauseTime = 0.5f;
        // Waits here use fixed times rather than dividing by speed; only at speed exactly 2.5 does
        // the pause drop, so a good collect lasts 1.0 seconds, or 0.55 at 2.5.
        if (codingGameManager.GetAnimSpeed() == 2.5f)
            pauseTime = 0.05f;
        yield return new WaitForSeconds(pauseTime);

        // Only good crystals are destroyed; the bad-crystal path leaves the item in place.
        GameMapManagerBase.Instance.DestroyCollectable(collectablePos);

        // The sound plays only for the controller whose playerNum matches the account's
        // PlayerNumber.
        if (Singleton<AccountManager>.instance.PlayerNumber == playerNum)
        {
            Singleton<AudioManager>.instance.PlayGetCrystalSound();
        }

        if (onFinished != null)
        {
            onFinished();
        }
        yield return null;
        // The log event is sent one frame after onFinished.
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "collect_good_crystal");
    }

    IEnumerator CollectBadCrystalAnim(System.Action onFinished = null)
    {
        Position collectablePos = currentPos.position;
        CollectableItem collectableItem = GameMapManagerBase.Instance.GetCollectableItem(collectablePos);
        if (collectableItem == null)
        {
            Debug.LogError("Should not go to this case. Please check.");
            if (onFinished != null)
            {
                onFinished();
            }
            yield break;
        }

        PlayAnimation(AnimationType.Take);

        yield return new WaitForSeconds(0.25f);

        collectableItem.CollectCrystal(false);

        float pauseTime = 0.6f;
        // A bad collect lasts 0.85 seconds in all, or 0.55 at speed 2.5.
        if (codingGameManager.GetAnimSpeed() == 2.5f)
            pauseTime = 0.3f;
        yield return new WaitForSeconds(pauseTime);

        if (onFinished != null)
        {
            onFinished();
        }
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "collect_bad_crystal");
    }

    IEnumerator PlayCannotWalkPopupSignCoroutine()
    {
        // The sign stays on SignFail for 2.1 seconds before SignOff is triggered.
        popupSignAnimator.SetTrigger("SignFail");
        yield return new WaitForSeconds(2.1f);
        popupSignAnimator.SetTrigger("SignOff");
    }
    #endregion Crystal collection
    // Resource collecting ******************************************************* //

    private void OnTriggerEnter(Collider other)
    {
        // Colliders are matched by GameObject name: endPoint exactly and the others by substring,
        // so one name can match several checks; the switch, crystal and box handlers look up
        // components on the collider's parent.
        if (other.name.Equals("endPoint"))
            CodingGameManagerBase.Instance.EndPointReached(playerId);
        if (other.name.Contains("Fire"))
            print("death by fire");
        if (other.name.Contains("Switch"))
            other.transform.parent.GetComponent<FloorSwitchesAndDoor>().SwitchHit();
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal"))
            other.transform.parent.GetComponent<CollectableItem>().crystalAnimator.Play("Crystal_Ready", -1, 0);
        if (other.name.Contains("magicBox"))
        {
            CollectableItem item = other.transform.parent.GetComponent<CollectableItem>();
            // Entering a box reveals its crystal object and hides the box.
            item.crystalObject.SetActive(true);
            item.crystalBox.SetActive(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name.Equals("endPoint"))
            LCStageResult.instance.EndPointLeave();
        if (other.name.Contains("collectable") || other.name.Contains("badCrystal"))
            other.transform.parent.GetComponent<CollectableItem>().ChangeBallToCrystal();
    }

    // Animation ******************************************************* //
    #region Animation
    void PlayAnimation(AnimationType type, bool isFirstAnim = false)
    {
        // Only a repeated Idle is skipped; every other request restarts its state from time 0 even
        // if it is already playing.
        if (!isFirstAnim && type == AnimationType.Idle && currentAnimType == type)
        {
            print("Already idle. Do not play animation again.");
            return;
        }
        // The speed is reapplied on each call, so a speed change takes effect with the next
        // animation.
        float speed = codingGameManager.GetAnimSpeed();
        spaceSuitAnimator.speed = speed;
        if (Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Male ||
                Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Undefined)
        {
            // The animator is chosen again by gender on every call, matching SetGenderAnimators.
            animator = genderAnimator[0];
            animator.speed = speed;

            switch (type)
            {
                case AnimationType.Idle:
                    // Layer -1 and normalized time 0 restart the named state on both animators
                    // together, so body and suit stay in step.
                    animator.Play("boy_idle", -1, 0);
                    spaceSuitAnimator.Play("boy_idle", -1, 0);
                    break;
                case AnimationType.Walk:
                    // Walking plays 1.275 times faster than the other states; for example, speed 2
                    // becomes 2.55.
                    animator.speed = speed * 1.275f;
                    spaceSuitAnimator.speed = speed * 1.275f;
                    animator.Play("boy_walk", -1, 0);
                    spaceSuitAnimator.Play("boy_walk", -1, 0);
                    break;
                case AnimationType.Jump:
                    animator.Play("boy_jump", -1, 0);
                    spaceSuitAnimator.Play("boy_jump", -1, 0);
                    break;
                case AnimationType.Turn:
                    animator.Play("boy_turn", -1, 0);
                    spaceSuitAnimator.Play("boy_turn", -1, 0);
                    break;
                case AnimationType.Take:
                    animator.Play("boy_take", -1, 0);
                    spaceSuitAnimator.Play("boy_take", -1, 0);
                    break;
                case AnimationType.Win:
                    animator.Play("boy_win", -1, 0);
                    spaceSuitAnimator.Play("boy_win", -1, 0);
                    break;
                case AnimationType.Lose:
                    animator.Play("boy_lose", -1, 0);
                    spaceSuitAnimator.Play("boy_lose", -1, 0);
                    break;
            }
        }
        else
        {
            animator = genderAnimator[1];
            animator.speed = speed;

            switch (type)
            {
                case AnimationType.Idle:
                    animator.Play("girl_idle", -1, 0);
                    spaceSuitAnimator.Play("girl_idle", -1, 0);
                    break;
                case AnimationType.Walk:
                    spaceSuitAnimator.speed = speed * 1.275f;
                    animator.speed = speed * 1.275f;
                    animator.Play("girl_walk", -1, 0);
                    spaceSuitAnimator.Play("girl_walk", -1, 0);
                    break;
                case AnimationType.Jump:
                    animator.Play("girl_jump", -1, 0);
                    spaceSuitAnimator.Play("girl_jump", -1, 0);
                    break;
                case AnimationType.Turn:
                    animator.Play("girl_turn", -1, 0);
                    spaceSuitAnimator.Play("girl_turn", -1, 0);
                    break;
                case AnimationType.Take:
                    animator.Play("girl_take", -1, 0);
                    spaceSuitAnimator.Play("girl_take", -1, 0);
                    break;
                case AnimationType.Win:
                    animator.Play("girl_win", -1, 0);
                    spaceSuitAnimator.Play("girl_win", -1, 0);
                    break;
                case AnimationType.Lose:
                    animator.Play("girl_lose", -1, 0);
                    spaceSuitAnimator.Play("girl_lose", -1, 0);
                    break;
            }
        }

        // Recorded after playing so the next call's Idle guard compares against it.
        currentAnimType = type;
    }
    #endregion Animation
    // Animation ******************************************************* //

    // Play audio(voice and sound) ******************************************************* //
    #region Play audio
    void PlayStepSound()
    {
        // Reached only from MoveForward, after its sound checks.
        stepSound.Play();
    }
    #endregion Play audio
    // Play audio(voice and sound) ******************************************************* //
}
