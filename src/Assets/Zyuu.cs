/*
 * Destroys its object when an animation event calls OnAnimationFinish.
 */
using UnityEngine;

public class Zyuu : MonoBehaviour {

    void OnAnimationFinish()
    {
        Destroy(gameObject);
    }
}
