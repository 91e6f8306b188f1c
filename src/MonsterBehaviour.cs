/*
 * Runs the boss's tentacle attack: one timer alternates between showing a random tentacle aimed at
 * the player for tentacleTime and hiding it for tentacleSpawnTime.
 */
using UnityEngine;

public class MonsterBehaviour : MonoBehaviour
{
    public static MonsterBehaviour monsterIntance;

    public Transform[] tentacles;
    public float contaminationSpawnTime = 1f;
    public float tentacleSpawnTime = 1f;
    public float tentacleTime = 1f;

    float mTentacleTimer;
    int mTentacleIndex = -1;
    bool mTentacleActive;

    int mPower;

    // Start is called before the first frame update
    void Start()
    {
        monsterIntance = this;
        mTentacleTimer = Time.time + tentacleSpawnTime;
    }

    // Update is called once per frame
    void Update()
    {
        // The first spawn waits tentacleSpawnTime from Start; a despawn can only follow a spawn
        // because mTentacleActive starts false.
        if (mTentacleTimer <= Time.time && !mTentacleActive)
        {
            SpawnTentacle();
        }
        else if(mTentacleTimer <= Time.time && mTentacleActive)
        {
            DespawnTentacle();
        }
    }

    public void Feed(int type)
    {
        mPower += type;
    }

    void SpawnTentacle()
    {
        // Picks index 0 to 2, so at least three tentacles are needed.
        mTentacleIndex = Random.Range(0, 3);
        var playerPos = PlayerMovement.playerInstance.transform.position;
        tentacles[mTentacleIndex].right = playerPos - tentacles[mTentacleIndex].position;

        var euler = tentacles[mTentacleIndex].eulerAngles;
        // Setting right aims local x at the player; turning back 90° makes local up face it
        // instead. For a player straight to the right, z goes from 0 to −90.
        euler.z -= 90f;
        tentacles[mTentacleIndex].eulerAngles = euler;

        tentacles[mTentacleIndex].gameObject.SetActive(true);
        mTentacleActive = true;
        mTentacleTimer = Time.time + tentacleTime;
    }

    void DespawnTentacle()
    {
        tentacles[mTentacleIndex].gameObject.SetActive(false);
        mTentacleActive = false;
        mTentacleTimer = Time.time + tentacleSpawnTime;
    }

    public void Contaminate()
    {

    }
}
