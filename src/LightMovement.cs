/*
 * Aims and animates the player's light: Attack points its local right at a target and triggers the
 * attack animation, and StopAttack ends it. PlayerMovement drives both through the static Instance
 * set in Start.
 */
using UnityEngine;

public class LightMovement : MonoBehaviour
{
    public static LightMovement Instance;

    private Animator anim;
    private Quaternion lookRotation;
    private Vector3 direction;

    float angle = 0f;

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        anim = GetComponent<Animator>();
    }

    public void Attack(Vector3 targetPosition)
    {
        anim.SetTrigger("Attack");
        direction = targetPosition - transform.position;
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = lookRotation;
    }

    public void StopAttack()
    {
        anim.SetTrigger("StopAttack");
    }
}
