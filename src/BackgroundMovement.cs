/*
 * Loops the child panels leftward at speed times the shared level speed; panels stand still until
 * LevelManager raises that speed above zero.
 */
using UnityEngine;

public class BackgroundMovement : MonoBehaviour
{
    Transform[] backgrounds;
    public float speed;
    public Transform pointEnd;
    public Transform pointStart;
    Vector3 pos;

    void Start()
    {
        backgrounds = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            backgrounds[i] = transform.GetChild(i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            pos = backgrounds[i].transform.position;
            pos.x -= speed * LevelManager.levelSpeed * Time.deltaTime;

            // Only x wraps: a panel reaching pointEnd's x jumps to pointStart's x and keeps its y
            // and z.
            if(pos.x <= pointEnd.position.x)
            {
                pos.x = pointStart.position.x;
            }

            backgrounds[i].transform.position = pos;
        }
    }
}
