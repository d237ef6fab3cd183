/*
 * Moves a character on command. Forward moves it moveDistance along its facing, and RotateLeft or
 * RotateRight turn it 90 degrees, each firing triggers on both the body animator and the sign
 * animator. Update then interpolates from the command's start time over timeLerp. Forward and
 * turns share timeStartedLerping, so a new command restarts the clock for any motion still
 * running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterMove : MonoBehaviour {
    public float timeLerp = 1f;

    public float moveDistance = 2f;

    public GameObject animator;
    public GameObject sign;
    /// <summary>
    /// Holds the target orientation. It is rotated by 90 degrees at once when a turn is issued, so
    /// quick repeated turns add up, and Update eases the body toward it.
    /// </summary>
    public Transform rotateRefrence;

    private Animator anim;
    private Animator signAnim;
    private Quaternion startRotate;
    private Quaternion endRotate;
    private Vector3 startPosition;
    private Vector3 endPositon;
    private float timeStartedLerping;
    private bool isRotating;
    private bool isForward;
    private bool isfail;

    void Start()
    {
        // Both animator and sign must be assigned and carry Animator components, or later commands
        // throw.
        anim = animator.GetComponent<Animator>();
        signAnim = sign.GetComponent<Animator>();
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("AR_GameScene01");
    }

    void StartForward()
    {
        signAnim.SetTrigger("SignForward");
        isForward = true;
        timeStartedLerping = Time.time;
        startPosition = transform.position;
        // The destination is fixed when the command starts: facing +Z from the origin with
        // moveDistance 2 ends at (0, 0, 2).
        endPositon = transform.position + transform.forward * moveDistance;
    }

    public void Forward()
    {
        StartForward();
    }

    public void RotateLeft()
    {
        signAnim.SetTrigger("SignLeft");
        startRotate = transform.rotation;
        anim.SetTrigger("TurnLeft");
        rotateRefrence.Rotate(0, -90, 0);
        timeStartedLerping = Time.time;
        isRotating = true;
    }

    public void RotateRight()
    {
        signAnim.SetTrigger("SignRight");
        startRotate = transform.rotation;
        anim.SetTrigger("TurnRight");
        rotateRefrence.Rotate(0, 90, 0);
        timeStartedLerping = Time.time;
        isRotating = true;
    }

    /// <summary>
    /// Toggles fail state: the first call sets FailTrigger and the Fail bool, the second clears the
    /// bool. Both calls fire SignFail.
    /// </summary>
    public void Fail()
    {
        isfail = !isfail;
        if (isfail == true)
        {
            signAnim.SetTrigger("SignFail");
            anim.SetTrigger("FailTrigger");
            anim.SetBool("Fail", true);
        }
        else
        {
            signAnim.SetTrigger("SignFail");
            anim.SetBool("Fail", false);
        }
    }

    void Update()
    {
        if (isRotating == true)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeLerp;

            transform.rotation = Quaternion.Lerp(startRotate, rotateRefrence.rotation, percentageComplete);
            // Completion is tested against one second of elapsed time, not against timeLerp, and
            // then the rotation snaps exactly to the reference.
            if (timeSinceStarted >= 1.0f)
            {
                transform.rotation = rotateRefrence.rotation;
                isRotating = false;
            }
        }

        if (isForward == true)
        {
            anim.SetBool("Walk",true);
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeLerp;

            transform.position = Vector3.Lerp(startPosition, endPositon, percentageComplete);
            // Vector3.Lerp clamps t at 1, so a late frame lands exactly on endPositon before Walk
            // is turned off.
            if (percentageComplete >= 1.0f)
            {
                isForward = false;
                anim.SetBool("Walk", false);
            }
        }
    }
}
