/*
 * Plays the barracks animation clip "still1" on loop on one mesh filter. Start creates the
 * controller, and Update advances it every frame.
 */
using UnityEngine;

public class BarrackBuilding : MonoBehaviour
{
    [SerializeField] protected MeshFilter baseFilter;
    AnimController anim;

    void Start()
    {
        anim = new AnimController(AnimManager.instance.barracks, baseFilter, 15);
        anim.setAnimation("still1", "loop");
    }

    // Update is called once per frame
    void Update()
    {
        if(anim != null)
            anim.animate();
    }
}
