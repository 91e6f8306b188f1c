/*
 * Moves an enemy leftward and loses life when the player hits it; reaching the DeathZone costs the
 * level points unless the boss phase is on.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    public int life;

    private Animator anim_virus;

    private AudioSource doDamageSound;
    
    // Start is called before the first frame update
    void Start()
    {
        anim_virus = transform.GetChild(0).GetComponent<Animator>();
        doDamageSound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is levelSpeed × 20 + 2 units per second: 2 at the start, and 4 once levelSpeed
        // reaches 0.1.
        transform.position -= Vector3.right * (LevelManager.levelSpeed * 20f + 2f) * Time.deltaTime;    
    }

    public void Damage()
    {
        life--;
        anim_virus.SetTrigger("Heal");
        // Score rises only on the killing hit; earlier hits just play the animation.
        if (life <= 0)
        {
            PlayerMovement.playerInstance.EndAttack();
            LevelManager.score++;
            Destroy(gameObject);
        }     
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name == "DeathZone")
        {
            if (!LevelManager.Instance.isBossAttacking)
            {
                LevelManager.Instance.DamageRecieved();
            }
            AudioSource.PlayClipAtPoint(doDamageSound.clip, transform.position);
            Destroy(gameObject);
            Debug.Log("Destroy");
        }
        
    }
}
