/*
 * Animated boss figure: Start picks one of three animation sets by bossNum and loops a still
 * animation, and Update advances it every frame. A click plays a stun animation with its sound,
 * then reports ShaftManagerSetOn to the registered handler.
 */
using System;
using UnityEngine;

public class ShaftManagerController : MonoBehaviour
{
    public enum Result
    {
        ShaftManagerSetOn = 0
    }

    #region Fields

    public int bossNum; 

    #endregion

    #region Private Fields

    private AnimController anim;
    ShaftManagerController.ShaftManagerHandler handler;

    #endregion

    #region Methods

    public void SetShaftManagerHandler(ShaftManagerController.ShaftManagerHandler handler)
    {
        this.handler = handler;
    }

    public delegate bool ShaftManagerHandler(Result result);

    public void EnableShaftManager(bool enable)
    {
    }

    /// <summary>
    /// The handler's bool return value is ignored.
    /// </summary>
    private void SetResult(Result result)
    {
        if (handler != null)
        {
            handler(result);
        }
    }

    private void Start()
    {
        // bossNum 0 and 1 select fixed sets; any other value, including negatives, falls through
        // to the third.
        if (bossNum == 0)
            anim = new AnimController(global::AnimManager.instance.watu, GetComponent<MeshFilter>(), 15);
        else if (bossNum == 1)
            anim = new AnimController(global::AnimManager.instance.itce, GetComponent<MeshFilter>(), 15);
        else
            anim = new AnimController(global::AnimManager.instance.madichin, GetComponent<MeshFilter>(), 15);


        // Integer Random.Range excludes its maximum, so i runs from 1 to anim.anim.animations[1]
        // minus one.
        int i = UnityEngine.Random.Range(1, anim.anim.animations[1]);
        anim.setAnimation("still", "loop", i);

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10);
    }

    private void Update()
    {
        if(anim != null)
            anim.animate(-1);
    }

    public void PlayStunAnimation() {


        if (anim == null) return;
        GetComponent<AudioSource>().Play();
        anim.setAnimation("stun", "still", 1);

    }

    private void OnMouseDown() {
        PlayStunAnimation();
        SetResult(Result.ShaftManagerSetOn);
    }
    #endregion
}
