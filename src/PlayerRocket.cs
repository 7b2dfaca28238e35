/*
 * Animates a rocket: on start it picks a random variant, plays that variant's appear animation
 * into its still animation and disables its 2D box collider. Each frame advances the animation,
 * then turns the shadow by the angle of the rocket's position around the world origin.
 */
using UnityEngine;
using System;

public class PlayerRocket : MonoBehaviour{
    public AnimController anim;
    public int type = 0;

    int splashRange = 1;
    float unitWidth = 0.2f;

    private int rocketType = -1;
    public GameObject shadow;
    float fakeZ = 0f;

    float StartPointX;
    float StartPointY;
    float EndPointY;

    float ControlPointX = 20f;
    float ControlPointY = 50f;

    float EndPointX = 50f;

    float speed = .75f;
    float goalZ = 5f;

    public float groundDistance = 1f;

    float CurveX;
    float CurveY;

    float BezierTime;
    float realTime;

    float firstFrame;

    float initialZ;

    int shouldBlowOnFire;
    // Start is called before the first frame update
    void Start(){
        // The integer Range excludes its upper bound, so type is 1, 2 or 3, choosing "appear1" to
        // "appear3" and "still1" to "still3".
        type = UnityEngine.Random.Range(1, 4);
        anim = new AnimController(AnimManager.instance.rockets,
                               GetComponent<MeshFilter>(),
                               15);

        anim.setAnimation("appear" + type,
            "still" + type, 1);
        anim.onComplete = setReady;
        anim.animate();
        GetComponent<BoxCollider2D>().enabled = false;
    }


    void setReady() {
        // Clears the callback after its first call.
        anim.onComplete = null;

    }

    /// <summary>
    /// vec is not read; the start point comes from the transform.
    /// </summary>
    public void setStartPoint(Vector2 vec) {
        firstFrame = 0f;
        StartPointX = transform.position.x;
        StartPointY = transform.position.y;
        initialZ = transform.position.z;

    }

    // Update is called once per frame
    void Update(){
        if (anim != null) {
            anim.animate();
        }
    }

    public bool dead = false;

    public bool removeMe = false;
    void LateUpdate() {
        if (shadow != null) {
            fakeZ = transform.position.z - 5f;
            float angle = Mathf.Atan2(transform.position.y, transform.position.x);
            // Atan2 gives radians, converted here to degrees; a rocket at (0, 1) gives 90, so the
            // shadow's rotation is 0.
            shadow.transform.rotation =
                Quaternion.Euler(0f, 0f, angle * 180f / 3.1415927f - 90);
        }
    }
}
