/*
 * Fires the animator's "click" trigger when the object's collider is clicked.
 */
using UnityEngine;

public class ClickPlay : MonoBehaviour {
    private Animator anim;

    // Use this for initialization
    void Start () {
        anim = gameObject.GetComponent<Animator>();
    }

    void OnMouseDown() {
        anim.SetTrigger("click");
    }
}
