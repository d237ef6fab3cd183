using UnityEngine;

/// <summary>
/// View side of DiscreteSwipeModel: shows the item at a swipe index. The model calls Init once,
/// then Swipe for each move and Reset to go back to the first item.
/// </summary>
public abstract class DiscreteSwipeViewBase : MonoBehaviour
{
    public abstract int GetNoOfSwipeObject();

    /// <summary>
    /// additionalInfos are what the model was given after the initial index; each view reads its
    /// own (e.g. the sprite and caption lists).
    /// </summary>
    public abstract void Init(int initialSwipeIndex, params object[] additionalInfos);

    public abstract void Reset(int initialSwipeIndex);

    public abstract void Swipe(DiscreteSwipeModel.SwipeDirection direction, int fromSwipeIndex, int toSwipeIndex);
}
