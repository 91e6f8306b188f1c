/*
 * Holds the level's shared state as a scene singleton: a static speed and score read by other
 * scripts, timed enemy spawning that speeds up, a point pool that drives the damage animation, and
 * the switch into and out of the boss phase. Awake resets the statics so each scene load starts
 * from zero speed and score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    [Header("Enemies")]
    public float velocityStep = 1f;
    public float spawnTime = 1f;

    public static int score;
    public Transform[] spawnPoints;
    public GameObject[] enemies;

    private int fullPoints = 100;
    private int levelPoints = 100;

    private int pointDamage = 5;
    private int pointHeal = 5;

    private int level = 1;

    [Header("Damage - Black Shadow")]
    public Animator animDamage;
    public Animator animLose;

    private float mSpawnTimer;
    private float mTimer;

    private int healing;
    private int monsterMissedBullets;

    private static float mSpeed;
    public static float levelSpeed { get { return mSpeed; } }

    [Header("Boss")]
    public bool isBossAttacking;
    public GameObject boss;

    [Header("Score")]
    public Text scoreEnd;
    public Text scoreUI;

    private void Awake()
    {
        Instance = this;

        score = 0;
        mSpeed = 0f;

        // The first enemy appears one second after load; mTimer starts at zero, so the first speed
        // step happens on the first frame.
        mSpawnTimer = Time.time + 1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space"))
            DamageRecieved();

        if (!isBossAttacking)
        { 
            if(mTimer <= Time.time)
            {
                mSpeed += 0.002f;
                if (spawnTime > 0.25f)
                {
                    // Each step removes 0.3 s while spawnTime is above 0.25: 1 → 0.7 → 0.4 → 0.1,
                    // after which it stays at 0.1.
                    spawnTime -= 0.3f;
                }
                mTimer = Time.time + velocityStep;
            }
            if(mSpawnTimer <= Time.time)
            {
                Spawn();
            }
            
        }         

        scoreEnd.text = "Score: " + score;
        scoreUI.text = "Score: " + score;
    }

    void Spawn()
    {
        // Random.Range on ints excludes the upper bound, so at least four spawn points and three
        // enemy prefabs are needed.
        int pointIx = Random.Range(0, 4);
        int enemyIx = Random.Range(0, 3);
        Instantiate(enemies[enemyIx], spawnPoints[pointIx].position, 
                                        spawnPoints[pointIx].rotation);     
        mSpawnTimer = Time.time + spawnTime;
    }

    public void DamageHealed()
    {
        if(levelPoints < fullPoints)
        {
            animDamage.SetTrigger("Heal");
            levelPoints += pointHeal;
            Debug.Log("Heal");
        }
        
    }

    public void DamageRecieved()
    {
        levelPoints -= pointDamage;
        // Every fourth hit from full crosses the threshold: 100 → 95 → 90 → 85 → 80, then the pool
        // refills to 100 and the animation plays.
        if(levelPoints <= fullPoints - 20)
        {
            levelPoints = fullPoints;
            animDamage.SetTrigger("Damage");
            Debug.Log("Damage");
        }
        
    }

    public void StartMonster()
    {
        animDamage.SetTrigger("Damage");
        isBossAttacking = true;
        boss.SetActive(true);
    }

    public void Lose()
    {
        animLose.enabled = true;
    }

    void RestartRespawn()
    {
        levelPoints = fullPoints;
        monsterMissedBullets = 0;
        PlayerMovement.playerInstance.ReturnToOriginalPosition();
        SpawnBullets.Instance.NoMore();
        animDamage.Play("BeginAgain");
    }

    public void PlayAgain()
    {
        isBossAttacking = false;

    }
    
    public void ManageMonsterMecanic()
    {
        monsterMissedBullets += 1;
        // With level at 1, seven bullets reaching the collider send the player back and stop the
        // spawner.
        if(monsterMissedBullets >= 7 * level)
        {
            RestartRespawn();
        }
        
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(1);
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene(0);
    }

}
