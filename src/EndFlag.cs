/*
 * Exposes the end flag's cloth component to other code.
 */
using UnityEngine;

public class EndFlag : MonoBehaviour
{
    public Cloth flagCloth;
}
