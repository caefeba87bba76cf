/*
 * Turns on the Spine SkeletonAnimation and MeshRenderer of this object when it starts.
 */
using UnityEngine;

public class DummyAnimation : MonoBehaviour
{
    void Start()
    {
        gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().enabled = true;
        gameObject.GetComponent<MeshRenderer>().enabled = true;
    }
}
