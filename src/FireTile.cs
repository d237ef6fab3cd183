using UnityEngine;

public class FireTile : MonoBehaviour
{
    bool isFireOn = true;

    // Use this for initialization
    void Start()
    {
        // The fire starts lit. The first toggle turns it off after 1 s, then it toggles every 2 s.
        InvokeRepeating("LitFire", 1f, 2f);
    }

    public void LitFire()
    {
        isFireOn = !isFireOn;
        gameObject.SetActive(isFireOn);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
