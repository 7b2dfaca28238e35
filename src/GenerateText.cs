/*
 * Floating text that moves up by speed units per second each frame and destroys its own GameObject
 * lifeTime seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateText : MonoBehaviour {

    private Text text;
    private GameController gc;

    public float lifeTime;
    public float speed;
    // Use this for initialization
    void Start () {
        Init();

        // Invoke finds the method by its name string, so renaming DeleteText silently stops the
        // cleanup.
        Invoke("DeleteText", lifeTime);
    }

    private void Init()
    {
        gc = Singleton<GameController>.Instance;
        text = GetComponent<Text>();
    }

    private void DeleteText()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update () {
        transform.Translate(Vector3.up * speed * Time.deltaTime);
	}
}
