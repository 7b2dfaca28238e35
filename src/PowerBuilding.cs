using UnityEngine;

/// <summary>
/// Drives two controllers from the same power set: "still" on the base and "stillBackBuildings" on
/// the back.
/// </summary>
public class PowerBuilding : MonoBehaviour
{

    [SerializeField] protected MeshFilter baseFilter;
    [SerializeField] protected MeshFilter backBuildingFilter;
    AnimController anim;
    AnimController backAnim;
    
    void Start()
    {
        anim = new AnimController(AnimManager.instance.power, baseFilter, 15);
        anim.setAnimation("still", "loop");
        anim.animate();
        backAnim = new AnimController(AnimManager.instance.power, backBuildingFilter, 15);
        backAnim.setAnimation("stillBackBuildings", "loop");
        backAnim.animate();

    }

    // Update is called once per frame
    void Update()
    {
        // Both controllers advance each frame once Start has made them.
        if(anim != null)    
        {
            anim.animate();
            backAnim.animate();
        }
    }
}
