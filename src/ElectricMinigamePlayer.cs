/*
 * Drives a 2D physics body from keyboard axes or an on-screen joystick, and forwards its trigger
 * and collision contacts to listeners. Start tunes the body's mass and drag from the current
 * user's third-minigame upgrades. After that, Update pushes the body with a force every frame
 * unless it is paused.
 */
using System;
using UnityEngine;

public class ElectricMinigamePlayer : MonoBehaviour {

	public ElectricMinigamePlayerActionEnter onTriggerEnter;
	public ElectricMinigamePlayerActionEnter onCollisionEnter;
	public ElectricMinigamePlayerTouch onTouch;

	Rigidbody2D Controller;
	public VirtualJoystick VirtualJoystick;
	float MoveSpeed = 5f;

	public bool isPaused;
	public int pauseSeconds;
    private bool needRotate;

    void Start () {
		Controller = GetComponent<Rigidbody2D> ();
		// Mass is one minus the control upgrade, so a control value of 0.3 gives a mass of 0.7,
		// and the same force then accelerates the body more.
		Controller.mass = 1f - (float)Common.Managers.UserManager.SharedManager.currentUser.modification.thirdMinigame.controlPlayer.control;
		Controller.drag = (float)Common.Managers.UserManager.SharedManager.currentUser.modification.thirdMinigame.controlPlayer.angular;
        this.needRotate = Common.Managers.UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.selectedIdSkin == 9 || Common.Managers.UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.selectedIdSkin == 8;
    }

    // Update is called once per frame
    void Update () {

		// Either flag skips input and force for the frame, but the body keeps moving under its
		// existing velocity and drag.
		if (pauseSeconds > 0 || isPaused) {
			return;
		}
			
        Vector3 moveVector = Vector3.zero;

        moveVector.x = Input.GetAxis("Horizontal");
        moveVector.y = Input.GetAxis("Vertical");

        if (moveVector.magnitude > 1f)
        {
            moveVector.Normalize();
        }
        // A nonzero joystick vector replaces the keyboard vector entirely, and onTouch fires on
        // every such frame rather than once per touch.
        if (VirtualJoystick.InputVector != Vector3.zero) {
			moveVector = VirtualJoystick.InputVector;
            if (onTouch!=null)
            {
                this.onTouch();
			}
        }
        if (this.needRotate)
        {
           
            float deg = Mathf.Atan2(moveVector.y, moveVector.x) * Mathf.Rad2Deg;
            // AngleAxis about X gives x = sin(deg/2) and w = cos(deg/2), and putting those into z
            // and w makes a rotation of deg about Z. Moving straight up (0,1) therefore turns the
            // body 90 degrees, and with no input Atan2(0,0) gives 0, which resets the body's
            // rotation.
            Quaternion q = Quaternion.AngleAxis(deg, Vector3.right);
            transform.rotation = new Quaternion(0, 0, q.x, q.w);
        }

        Controller.AddForce (moveVector*MoveSpeed);

	}

	void OnTriggerEnter2D(Collider2D collider) {
        if (onTriggerEnter!=null)
            onTriggerEnter(collider.gameObject);
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if (onCollisionEnter!=null)
			onCollisionEnter(collision.gameObject);
	}
}
