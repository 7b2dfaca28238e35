/*
 * Animates a Spine character with a Rigidbody2D through a small state machine. Timers move idle to
 * idleTired after 3 to 15 seconds, idleTired back to idle after 2 to 7, and jump to idle after 1.
 * The first return from idleTired starts an endless LookUp/LookDown cycle that sets the angles the
 * UpdateLocal hook adds to the neck and shoulder bones.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrumpChar : MonoBehaviour
{
    public float walkSpeed = 2f;
    public float jumpHeight = 10f;
    public float landingSpeedReduce = 2f;
    public float landingSpeedReduceTime = 4f;
    private float landingTimeSpeed = 1f;
    private float bodyGravity = 1f;
    private float jumpSpeed;
    private float originJumpSpeed;
    private bool jumping;
    public SkeletonAnimation animation;
    private bool looking = false;
    private Vector2 previousVelocity = Vector2.zero;
    private Vector2 velocity = Vector2.zero;
    private Rigidbody2D currentInteractiveObject;
    private Rigidbody2D body;
	private Quaternion flippedRotation = Quaternion.Euler(0f,180f ,0f);
    private Bone leftShoulder;
    private Bone rightShoulder;
    private Bone neck;

    public enum PlayerStates
    {
        idle,
        idleTired,
        jump,
        run
    }

    private PlayerStates currentState;
    private PlayerStates previousState;
    private float angle = 0f;
    private float offset;

    void Start ()
    {
        animation = gameObject.GetComponent<SkeletonAnimation>();
        body = gameObject.GetComponent<Rigidbody2D>();
	    bodyGravity = body.gravityScale;
	    // These bone names must exist in the skeleton, because CraneNeck uses all three on every
	    // skeleton update once the handler below is attached.
	    neck = animation.skeleton.FindBone("neck");
	    leftShoulder = animation.skeleton.FindBone("arm_upper_far");
	    rightShoulder = animation.skeleton.FindBone("arm_upper_near");
	    animation.UpdateLocal += HandleUpdateLocal;
    }

	IEnumerator LookUp()
	{
		// This uses the integer overload of Random.Range, so the wait is a whole 5 to 9 seconds.
		// LookUp and LookDown restart each other indefinitely.
		yield return new WaitForSeconds(Random.Range(5, 10));
		angle = 20f;
		offset = 82f;
		StartCoroutine(LookDown());
	}

	IEnumerator LookDown()
	{
		yield return new WaitForSeconds(Random.Range(5, 10));
		angle = -15f;
		offset = -78f;
		StartCoroutine(LookUp());
	}

	private void HandleUpdateLocal(ISkeletonAnimation skeletonRenderer)
	{
		CraneNeck(angle, offset);
	}


    
    void Update () {
		
	    // State changes made by coroutines or SetCurrentState take effect here on the next frame;
	    // setting the same state again starts no new animation.
	    if (currentState != previousState)
		    SetAnimation();

        // This assigns the body's velocity rather than adding to it. Because x is cleared after
        // each frame, horizontal motion has to be set again every frame.
        body.velocity = velocity ;
        previousVelocity = velocity;
        velocity.x = 0f;
        previousState = currentState;

    }

	void MouseLook()
	{
		var mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y,  10f);
		var worldpoint = Camera.main.ScreenToWorldPoint(mousePos);
		if (worldpoint.x < transform.position.x)
		{
		    
			worldpoint.x = (worldpoint.x + ((transform.position.x - worldpoint.x) * 2));
		}
		worldpoint -= transform.position;
	    angle = Mathf.Atan2(worldpoint.y, worldpoint.x) * Mathf.Rad2Deg;
		offset = angle;
		angle = ( angle ) * 0.5f;
		if (angle > 20f)
		{
			angle = 20f;
		}

		if (angle < -15f)
		{
			angle = -15f;
		}
	}

	/// <summary>
	/// Runs from the skeleton's UpdateLocal callback, after the animation has posed the bones and
	/// before world transforms, so these values offset that pose. After LookUp, the neck and near
	/// shoulder turn by 20 degrees and the far shoulder by 20+82=102. After LookDown they turn by
	/// -15 and -15-78=-93. Both values are 0 before the first LookUp.
	/// </summary>
	void CraneNeck(float angle, float offset)
	{
		
		neck.Rotation += angle;
		leftShoulder.Rotation += angle + offset;
		rightShoulder.Rotation += angle;
	}

    private void SetAnimation()
    {
	    if (jumping)
		    return;
	    switch (currentState)
	    {
		    case PlayerStates.idle:
			    animation.state.SetAnimation(0, "idle", true);
			    // Each entry into a looping idle state starts a new timer and none are stopped, so
			    // a timer from an earlier visit can still switch the state later.
			    StartCoroutine(IdleTired());
			    break;

		    case PlayerStates.jump:
			    animation.state.SetAnimation(0, "jump", false);
			    StartCoroutine(JumpFrames());
			    break;

		    case PlayerStates.idleTired:
			    animation.state.SetAnimation(0, "idleTired", true);
			    StartCoroutine(IdleRegular());
			    break;

		    case PlayerStates.run:
			    animation.state.SetAnimation(0, "run", true);
			    break;

		    default:
			    break;
	    }
    }

    IEnumerator JumpFrames()
    {
        yield return new WaitForSeconds(1f);
        currentState = PlayerStates.idle;
    }

    IEnumerator IdleTired()
    {
        yield return new WaitForSeconds(Random.Range(3, 15f));
        currentState = PlayerStates.idleTired;
    }

	IEnumerator Run()
	{
		yield return new WaitForSeconds(Random.Range(3, 15f));
		currentState = PlayerStates.idle;
	}

    IEnumerator IdleRegular()
    {
        yield return new WaitForSeconds(Random.Range(2, 7f));
        
        currentState = PlayerStates.idle;
        if (!looking)
        {
            looking = true;
            StartCoroutine(LookUp());
        }
    }

    public void SetCurrentState(PlayerStates state)
    {
        currentState = state;
    }

}
