using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A placed block that holds a list of child blocks (loop, if). Found with
/// GetComponent&lt;IWithChildActionBlockAnswer&gt;() on the block's object.
/// </summary>
public interface IWithChildActionBlockAnswer
{
    /// <summary>
    /// The object whose children are the blocks inside this one.
    /// </summary>
    GameObject GetChildParent();

    /// <summary>
    /// The child blocks in their current order.
    /// </summary>
    List<Transform> GetCurrentChildCommandList();

    /// <summary>
    /// The drop-line indicator shown under the block's body.
    /// </summary>
    GameObject GetBottomLineIndicatorObject();

    /// <summary>
    /// The collider at the bottom of the block; a drop on it goes after the whole block.
    /// </summary>
    BoxCollider GetBottomBoxCollider();

    LCActionBlocksAnswer GetActionBlocksAnswerComponent();
}
