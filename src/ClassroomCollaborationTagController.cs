/*
 * Drives one notification tag: it fills the view, plays a fade-in, and triggers a fade-out after
 * the show period. A fade-out can start from the tag's own timer, which notifies the owner, or
 * from outside, which doesn't. An animation event at the end of the fade-out starts a delayed
 * destroy, and the finish callback runs after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClassroomCollaborationTagController : MonoBehaviour
{
    public ClassroomCollaborationTagView view;
    public Animator animator;

    const string FadeInAnimStr = "FadeIn";
    const string FadeOutAnimTriggerStr = "fadeOut";

    const float BufferTimeBeforeDestroy = 1f;

    float showPeriod;
    /// <summary>
    /// Set when the fade-in starts, and the show period is measured from this time.
    /// </summary>
    float startFadeInTime = -1;
    /// <summary>
    /// Any fade-out sets this flag, whether it came from the timer or from outside, so the timer
    /// coroutine stops.
    /// </summary>
    bool isAlreadyFadeOut = false;

    System.Action<ClassroomCollaborationTagController> onStartedFadeOut;
    System.Action onFinishedFadeOut;

    bool isSystemTag;

    public void PopUpTag(float showPeriod, bool isSystemTag, int playerTeam, string tagString, System.Action<ClassroomCollaborationTagController> onStartedFadeOut = null, System.Action onFinishedFadeOut = null)
    {
        this.showPeriod = showPeriod;
        this.InitTag(isSystemTag, playerTeam, tagString);        
        this.gameObject.SetActive(true);
        this.StartFadeInAnim();

        // The callbacks are stored after the fade-in starts. With a positive period the timer
        // coroutine yields before it checks, so the callbacks are in place before it can fire.
        this.onStartedFadeOut = onStartedFadeOut;
        this.onFinishedFadeOut = onFinishedFadeOut;
    }

    void InitTag(bool isSystemTag, int playerTeam, string tagString)
    {
        this.isSystemTag = isSystemTag;
        this.view.Init(isSystemTag, playerTeam, tagString);
    }

    void StartFadeInAnim()
    {
        this.startFadeInTime = Time.time;
        this.isAlreadyFadeOut = false;

        this.animator.Play(FadeInAnimStr);
        this.StartCoroutine(CheckToFadeOut());
    }

	IEnumerator CheckToFadeOut()
	{
		// Polls once per frame. For example, with a 3.5 s period it exits 3.5 s after the fade-in,
		// unless an external fade-out came first.
		while(!isAlreadyFadeOut && Time.time - this.startFadeInTime < this.showPeriod)
		{
			yield return null;
		}

        if(this.isAlreadyFadeOut)
        {
            // An external fade-out has already triggered the animation, so nothing more is needed.
            yield break;
        }

        this.StartFadeOutAnim(true);
	}

    public void StartFadeOutAnim(bool isTriggerBySelf)
    {
        this.isAlreadyFadeOut = true;

        this.animator.SetTrigger(FadeOutAnimTriggerStr);

        // Only a timed-out fade reports to the owner, because an external caller has already
        // removed the tag itself.
        if(isTriggerBySelf && this.onStartedFadeOut != null)
        {
            this.onStartedFadeOut(this);
        }
    }

    IEnumerator DestroyWithBuffer(float bufferTime)
    {
        if(bufferTime > 0)
        {
            yield return new WaitForSeconds(bufferTime);
        }
        // Destroy takes effect at the end of the frame, so the callback below still runs.
        GameObject.Destroy(this.gameObject);

        if(this.onFinishedFadeOut != null)
        {
            this.onFinishedFadeOut();
        }
    }

    public bool GetIsConcreteSystemTag()
    {
        // True only for a system tag that has not begun fading.
        return !isAlreadyFadeOut && this.isSystemTag;
    }

    // == Referenece from Animation Event ==

    public void OnFinishedFadeOutAnimEvent()
    {
        // Waits one second after the fade-out clip before destroying the tag.
        this.StartCoroutine(DestroyWithBuffer(BufferTimeBeforeDestroy));
    }
}
