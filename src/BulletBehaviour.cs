/*
 * Flies a bullet toward the player's position at the moment it is fired and resolves what it hits:
 * reaching the bullet collider counts toward the boss mechanic, and hitting the player deals
 * damage.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    public float speed = 105f;
    public Vector3 targetPosition;

    private Rigidbody2D rb;
    private Vector3 direction;
    float angle = 0f;

    private Quaternion lookRotation;

    private AudioSource doDamageSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        doDamageSound = GetComponent<AudioSource>();
    }

    public void Shoot()
    {
        direction = PlayerMovement.playerInstance.transform.position - transform.position;
        // Atan2 gives the heading in degrees; a player straight above gives 90, so the rotation
        // turns local right upward before the impulse is applied along it.
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;  
        lookRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = lookRotation;
        rb.AddForce(transform.right * speed, ForceMode2D.Impulse);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(SpawnBullets.Instance.canShoot)
        {
            if (collision.name.Contains("ColliderBullets"))
            {
                LevelManager.Instance.ManageMonsterMecanic();
                Destroy(gameObject);
            }
            else if (collision.name.Contains("Player"))
            {
                PlayerMovement.playerInstance.Damage();
                // PlayClipAtPoint plays on a temporary source, so the sound outlives the Destroy
                // below.
                AudioSource.PlayClipAtPoint(doDamageSound.clip, transform.position);
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }     
    }
}
