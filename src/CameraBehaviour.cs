/*
 * Forwards a call to LevelManager to switch the level into the boss phase.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public void StartMonster()
    {
        LevelManager.Instance.StartMonster();
    }
}
