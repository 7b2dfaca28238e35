/*
 * Loops the hanger animation "still" on one mesh filter. Start creates the controller and calls
 * animate once right away, and Update then advances it every frame.
 */
using UnityEngine;

public class HangerBuilding : MonoBehaviour
{

    [SerializeField] protected MeshFilter baseFilter;
    AnimController anim;

    void Start()
    {
        anim = new AnimController(AnimManager.instance.hanger, baseFilter, 15);
        anim.setAnimation("still", "loop");
        anim.animate();
    }

    // Update is called once per frame
    void Update()
    {
        if(anim != null)
            anim.animate();
    }
}
