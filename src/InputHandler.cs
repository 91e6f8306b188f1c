/*
 * Turns mouse or touch input into one Action per frame. It also keeps the pointer's screen
 * position, whether that point lies right of the player, and the enemy under it. PlayerMovement
 * calls UpdateInput each frame and then reads the properties. The mouse path runs only in the
 * Windows editor; every other platform uses touch.
 */
using UnityEngine;

public class InputHandler
{
    public enum Action
    {
        Move,
        Attack,
        Dodge,
        None
    }

    public Vector2 currentPosition { get { return mCurrentScreenPos; } }
    public Action currentAction { get { return mCurrentAction; } }
    public EnemyBehaviour currentTarget { get { return mEnemy; } }
    public bool isInputInFrontOfPlayer;

    Vector2 mCurrentScreenPos = Vector2.zero;
    public Action mCurrentAction = Action.None;
    

    bool mIsComputer = true;
    bool mTouchStarted;
    Vector2 mTouchStartPos;

    EnemyBehaviour mEnemy;


    public InputHandler()
    {
        // Any other platform, including other editors, takes the touch path.
        mIsComputer = Application.platform == RuntimePlatform.WindowsEditor;
    }

    public void UpdateInput()
    {
        if (!mIsComputer && Input.touchCount > 0)
        {
            // The flag is true only on the frame after a touch began, so a touch that ends on
            // that frame is not acted on.
            if(!mTouchStarted)
            {
                // Actions fire when the finger lifts: an upward drag dodges, and anything else
                // attacks at the position recorded on the previous frame.
                if(Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if(IsSwipe())
                    {
                        mCurrentAction = Action.Dodge;
                        return;
                    }
                    else
                    {
                        HasTarget();
                        mCurrentAction = Action.Attack;
                        return;
                    }
                }
            }

            StartTouch();
            mCurrentAction = Action.None;
            return;
        }
        else if (mIsComputer)
        {
           // Only the press frame yields an action, so holding a button acts once.
           if(Input.GetMouseButtonDown(0))
           {
                mCurrentScreenPos = Input.mousePosition;
                if(PlayerMovement.playerInstance.transform.position.x < Camera.main.ScreenToWorldPoint(mCurrentScreenPos).x)
                {
                    isInputInFrontOfPlayer = true;
                }
                else
                {
                    isInputInFrontOfPlayer = false;
                }
                // The result is ignored; when the ray hits no enemy, currentTarget is null.
                HasTarget();
                mCurrentAction = Action.Attack;
           }
           else if(Input.GetMouseButtonDown(1))
           {
                mCurrentAction = Action.Dodge;
           }
           else
           {
                mCurrentAction = Action.None;
           }

           return;
        }

        // Reached on touch platforms with no finger down.
        mCurrentAction = Action.None;
    }

    void StartTouch()
    {
        // Set to false on any later phase, which is what lets the Ended check above run.
        mTouchStarted = Input.GetTouch(0).phase == TouchPhase.Began;
        if (mTouchStarted)
            mTouchStartPos = Input.GetTouch(0).position;
        mCurrentScreenPos = Input.GetTouch(0).position;
        if (PlayerMovement.playerInstance.transform.position.x < Camera.main.ScreenToWorldPoint(mCurrentScreenPos).x)
        {
            isInputInFrontOfPlayer = true;
        }
        else
        {
            isInputInFrontOfPlayer = false;
        }
    }

    bool IsSwipe()
    {
        Vector2 distance = Input.GetTouch(0).position - mTouchStartPos;

        // Only direction matters; a tap with no movement normalizes to zero and so counts as an
        // attack.
        distance.Normalize();

        // Example: a drag of (0, 100) becomes (0, 1) and dodges; (100, 20) becomes about (0.98,
        // 0.2), where y is below x, so it attacks.
        return distance.y >= distance.x && distance.y > 0.1f;
    }

    bool HasTarget()
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(currentPosition), Vector3.forward, 100.0f);
        // Cleared first so a ray that misses does not leave the previous target selected.
        mEnemy = null;
        if(hit)
        {
            mEnemy = hit.transform.GetComponent<EnemyBehaviour>();
        }
        return hit && mEnemy != null;
    }
}
