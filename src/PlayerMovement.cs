/*
 * Drives the player from InputHandler each frame. In the normal phase, a click on an enemy fires
 * the light at it and damages it. In the boss phase, a click sets a heading the player follows
 * continuously. ReturnToOriginalPosition blocks input and glides the player home, after which
 * LevelManager leaves the boss phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement playerInstance;

    public float speed = 1f;
    public float dodgeTime = 0.25f;

    InputHandler controller;
    bool detectInput = true;

    bool movingToEnemy;
    bool attacking;

    Vector3 dir = Vector3.zero;
    Vector3 target = Vector3.zero;

    InputHandler.Action currentAction;
    float mTimer;

    bool mInvincible;

    private int life = 5;

    public Transform originalPosition;
    public IEnumerator returnCoroutine;

    private CircleCollider2D collider;

    private AudioSource healSound;

    // Start is called before the first frame update
    void Start()
    {
        playerInstance = this;
        controller = new InputHandler();

        collider = GetComponent<CircleCollider2D>();

        healSound = GetComponent<AudioSource>();

        returnCoroutine = Return();
    }

    // Update is called once per frame
    void Update()
    {
        controller.UpdateInput();
        currentAction = controller.currentAction;
        switch (currentAction)
        {
            case InputHandler.Action.Attack:
                if (detectInput)
                {
                    if (LevelManager.Instance.isBossAttacking == false)
                    {

                        // A click on empty space does nothing outside the boss phase.
                        if (controller.currentTarget != null)
                        {
                            Attack();
                        }
                    }
                    else
                    {
                        target = Camera.main.ScreenToWorldPoint(controller.currentPosition);
                        // ScreenToWorldPoint keeps the camera's depth; zeroing z keeps the heading
                        // in the 2D plane.
                        target.z = 0f;
                        SetDirection();
                    }
                }
                break;
            case InputHandler.Action.Dodge:
                break;
        }

        // With detectInput false during the return, the player neither moves nor reacts to clicks.
        if (LevelManager.Instance.isBossAttacking && detectInput)
        {
            if (attacking)
            {
                MoveBackwards();
            }
            else
            {
                Move();
            }
            
        }
        
    }

    private void SetDirection()
    {
        dir = target - transform.position;
        dir.z = 0f;
        // Normalized so speed is in units per second; clicking on the player itself gives a zero
        // vector and stops movement.
        dir.Normalize();
    }

    private void Move()
    {
        if (!movingToEnemy)
        {
            // dir persists between clicks, so the player keeps moving the same way until the next
            // click.
            transform.position += dir * speed * Time.deltaTime;
        }
        else
        {
            transform.position += dir * speed * Time.deltaTime;
        }
    }

    private void Attack()
    {
        if(controller.isInputInFrontOfPlayer)
        {
            LightMovement.Instance.Attack(controller.currentTarget.transform.position);
        }
        controller.currentTarget.Damage();
        healSound.Play();
    }

    private void MoveBackwards()
    {
        transform.position -= Vector3.right * LevelManager.levelSpeed * Time.time;
    }

    public void EndAttack()
    {
        attacking = false;
        LightMovement.Instance.StopAttack();
        LevelManager.Instance.DamageHealed();
    }

    public void Damage()
    {
        life--;
        // Life starts at 5 and Lose is reached only below zero, so on the sixth hit, and again on
        // each hit after that.
        if(life < 0)
        {
            LevelManager.Instance.Lose();
        }
        
    }

    public void ReturnToOriginalPosition()
    {
        detectInput = false;
        life = 5;
        // A finished enumerator does not run again, so each return gets a new one.
        returnCoroutine = Return();
        StartCoroutine(returnCoroutine);
    }

    IEnumerator Return()
    {      
        while (!(transform.position.x >= originalPosition.position.x - 0.1f && transform.position.x <= originalPosition.position.x + 0.1f
            && transform.position.y >= originalPosition.position.y - 0.1f && transform.position.y <= originalPosition.position.y + 0.1f))
        {
            // Each frame closes a 10 × deltaTime share of the gap; at 60 fps a 1-unit gap shrinks
            // by a sixth per frame and falls under 0.1 after about 13 frames.
            transform.position = Vector3.Lerp(transform.position, originalPosition.position, Time.deltaTime * 10f);
            yield return new WaitForEndOfFrame();
        }                 
        // Input resumes only after the boss phase has been cleared.
        LevelManager.Instance.PlayAgain();
        detectInput = true;
        yield return null;
    }
}
