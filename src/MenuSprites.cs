using UnityEngine;

public class MenuSprites : MonoBehaviour {

    float speed;
    // Start is called before the first frame update
    void Start()
    {
        speed = Random.Range(0.001f, 0.05f);
    }

    // Update is called once per frame
    void Update()
    {
        // The step size is per frame and is not scaled by deltaTime, so the speed depends on the
        // frame rate.
        transform.Translate(Vector2.left * speed);

        // When a sprite passes x = -12 it wraps to x = 12 and picks a new speed, which can now be
        // up to twice the starting maximum.
        if(transform.position.x <= -12f)
        {
            var pos = transform.position;
            pos.x = 12f;
            transform.position = pos;
            speed = Random.Range(0.001f, 0.1f);
        }
    }
}
