/*
 * Keeps a UI element at the size and position it had at Awake: each frame, if its position has
 * drifted, both values are written back.
 */
using UnityEngine;

public class DontResize : MonoBehaviour {

    private Vector2 size;
    private Vector3 position;
	// Use this for initialization
	void Awake () {
        // A size change alone, with the position unchanged, is not undone.
        size = gameObject.GetComponent<RectTransform>().sizeDelta;
        position = gameObject.GetComponent<RectTransform>().position;
	}
	
	// Update is called once per frame
	void Update () {
		if(position != gameObject.GetComponent<RectTransform>().position)
        {
            gameObject.GetComponent<RectTransform>().sizeDelta = size;
            gameObject.GetComponent<RectTransform>().position = position;
        }
	}
}
