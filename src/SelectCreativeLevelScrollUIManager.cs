/*
 * Holds the question scroll view, read by the scroll manager's overscroll check.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCreativeLevelScrollUIManager : MonoBehaviour
{
    [SerializeField]
    public ScrollRect quesitonScrollRect;
}
