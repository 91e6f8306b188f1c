/*
 * Fires bullets at the player from this object at random intervals while canShoot is true. NoMore
 * plays the disappear animation and stops firing, after which any bullet that touches a trigger is
 * destroyed.
 */
using UnityEngine;


    public class SpawnBullets : MonoBehaviour
    {
        public static SpawnBullets Instance;

        [SerializeField]
        GameObject bullet;

        [Range(0.5f, 2f)]
        public float value = 1f;
        float spawnTimer;

        public bool canShoot = true;

        public Animator anim;

        // Start is called before the first frame update
        void Start()
        {
            Instance = this;
            canShoot = true;
            anim = GetComponent<Animator>();
    }

        // Update is called once per frame
        void Update()
        {
            if(canShoot)
            {
                spawnTimer += Time.deltaTime;
                // The first shot waits for the initial value of 1 s; each later gap is drawn anew
                // between 0.5 and 2 s.
                if (spawnTimer >= value)
                {
                    value = Random.Range(0.5f, 2f);
                    spawnTimer = 0f;
                    GameObject current = Instantiate(bullet, transform);
                    current.GetComponent<BulletBehaviour>().Shoot();
                }
            }
            
        }

        public void NoMore()
        {
            anim.Play("Disappear");
            canShoot = false;
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
            Debug.Log("MONSTER DISAPPEAR!");
        }

    }
