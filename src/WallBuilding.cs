/*
 * Runs two animations, each on its own mesh filter: a wide wall looping "still1" and a bolt. Start
 * creates both and animates each once, and Update then advances both every frame. The bolt
 * controller is animated without any setAnimation call.
 */
using UnityEngine;

public class WallBuilding : MonoBehaviour
{
    [SerializeField] protected MeshFilter baseFilter;
    [SerializeField] protected MeshFilter boltFilter;
    AnimController anim;
    AnimController boltAnim;

    void Start()
    {
        anim = new AnimController(AnimManager.instance.wideWall, baseFilter, 15);
        anim.setAnimation("still1", "loop");
        anim.animate();
        boltAnim = new AnimController(AnimManager.instance.bolt, boltFilter, 15);
        boltAnim.animate();
    }

    // Update is called once per frame
    void Update()
    {
        if(anim != null)
            anim.animate();
        if(boltAnim != null)
            boltAnim.animate();
    }
}
