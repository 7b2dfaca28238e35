/*
 * Creates a rust animation controller with the clip "still" set to loop when the object starts.
 */
using UnityEngine;

public class RustBuilding : MonoBehaviour
{

    [SerializeField] protected MeshFilter baseFilter;
    AnimController anim;

    void Start()
    {
        anim = new AnimController(AnimManager.instance.rust, baseFilter, 15);
        anim.setAnimation("still", "loop");
    }
}
