using UnityEngine;

public class YAnimator : MonoBehaviour {
    public float passedTime;

    public float yOffset;

    public float speed;

    private Vector3 normalPosition;

    // Use this for initialization
    void Start () {
        normalPosition = transform.position;
    }

    // Update is called once per frame
    void Update () {
        // passedTime is the sine phase in radians; speed sets how fast it advances.
        passedTime += Time.deltaTime * speed;
        // Bobs between yOffset above and below the start position.
        transform.position = normalPosition + Vector3.up * yOffset *
            Mathf.Sin(passedTime);
    }
}
