/// <summary>
/// Index side of a swipe gallery: which item of the view is shown. Swiping Right goes to the next
/// item and Left to the previous one (the right arrow and a finger swipe to the left both mean
/// Right).
/// </summary>
public class DiscreteSwipeModel
{
    public enum SwipeStyle
    {
        /// <summary>
        /// Right after the last item wraps to the first, Left before the first wraps to the last.
        /// </summary>
        LeftToRightCyclic
    }

    public enum SwipeDirection
    {
        Left,
        Right
    }

    private DiscreteSwipeViewBase view;
    private SwipeStyle swipeStyle;
    private int initialSwipeIndex;
    private int currentSwipeIndex;

    /// <summary>
    /// Inits the view at once with the initial index and the additional infos.
    /// </summary>
    public DiscreteSwipeModel(DiscreteSwipeViewBase view, SwipeStyle swipeStyle, int initialSwipeIndex, params object[] additionalInfos)
    {
        this.view = view;
        this.swipeStyle = swipeStyle;
        this.initialSwipeIndex = initialSwipeIndex;
        currentSwipeIndex = initialSwipeIndex;

        view.Init(initialSwipeIndex, additionalInfos);
    }

    /// <summary>
    /// Moves one item in the direction and tells the view. Returns false, and changes nothing, when
    /// there is no other item to go to.
    /// </summary>
    public bool TrySwipe(SwipeDirection direction)
    {
        int noOfSwipeObject = view.GetNoOfSwipeObject();
        if (noOfSwipeObject <= 1)
        {
            return false;
        }

        int fromSwipeIndex = currentSwipeIndex;
        int toSwipeIndex = fromSwipeIndex;
        switch (swipeStyle)
        {
            case SwipeStyle.LeftToRightCyclic:
                int step = direction == SwipeDirection.Right ? 1 : -1;
                toSwipeIndex = (fromSwipeIndex + step + noOfSwipeObject) % noOfSwipeObject;
                break;
        }

        if (toSwipeIndex == fromSwipeIndex)
        {
            return false;
        }

        currentSwipeIndex = toSwipeIndex;
        view.Swipe(direction, fromSwipeIndex, toSwipeIndex);
        return true;
    }

    /// <summary>
    /// Back to the initial index.
    /// </summary>
    public void ResetSwipe()
    {
        currentSwipeIndex = initialSwipeIndex;
        view.Reset(initialSwipeIndex);
    }

    public int GetCurrentSwipeIndex()
    {
        return currentSwipeIndex;
    }
}
