/*
 * Restarts the crystal and water animations from their first frame when ResetCrystalAnimation is
 * called.
 */
using UnityEngine;

public class BaseCrystalAndWater : MonoBehaviour
{
    public Animator crystalAnimator;
    public Animator waterAnimator;

    public void ResetCrystalAnimation()
    {
        crystalAnimator.Play("BigCrystal_Animation", -1, 0.0f);
        waterAnimator.Play("ResetPlanet", -1, 0.0f);
    }

}
