/*
 * Controls an ejected shell casing. Init parents it to the gun, sets spin amounts and a lifetime,
 * and starts the timers. After that, FixedUpdate spins it once, detaches it after half a second
 * and destroys it when the lifetime ends. A separate lerpShell transform follows the physics body
 * with smoothed position and rotation in Update. Nothing runs until Init is called, and playerObj
 * and gunObj must be set before that call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShellEjection : MonoBehaviour {
	[HideInInspector]
	public GameObject playerObj;
	[HideInInspector]
	public GameObject gunObj;
	public Transform lerpShell;
	public List<AudioClip> shellSounds = new List<AudioClip>();
	Vector3 smoothedPos;
	Vector3 smoothedRot;
	Transform myTransform;
	Transform playerObjTransform;
	float rotateAmt;
	[HideInInspector]
	public float shellRotateUp;
	[HideInInspector]
	public float shellRotateSide;
	float shellRemovalTime;
	[HideInInspector]
	public int shellDuration;
	float startTime;
	bool parentState = true;
	bool soundState = true;
	bool initState = false;
    public void Init(float shellRotateUp, float shellRotateSide, int shellDuration)
    {
        myTransform = transform;
        playerObjTransform = playerObj.transform;
        // Spin is scaled by the physics step: at the default 0.02 step the divisor is 2, so 10
        // becomes 5.
        this.shellRotateUp = shellRotateUp / (Time.fixedDeltaTime * 100);
        this.shellRotateSide = shellRotateSide / (Time.fixedDeltaTime * 100);
        this.shellDuration = shellDuration;
        startTime = Time.time;
        myTransform.parent = gunObj.transform;
        lerpShell.parent = gunObj.transform;
        // shellDuration is counted in whole seconds from now.
        shellRemovalTime = Time.time + shellDuration;
        GetComponent<Rigidbody>().maxAngularVelocity = 100;
        // A coin flip makes about half the shells spin up and half spin down.
        if (UnityEngine.Random.value < 0.5f)
        {
            this.shellRotateUp *= -1;
        }
        // Starting the smoothed position at the shell's own position stops lerpShell from sliding
        // in from elsewhere on the first frame.
        smoothedPos = myTransform.position;
        lerpShell.position = smoothedPos;
        initState = true;
    }
	void Update () {
        if (!initState)
            return;
        // At 60 fps the factor is about 1.07; Lerp clamps it to 1, so the follower lands on the
        // body that frame. Lower frame rates leave it trailing.
        smoothedPos = Vector3.Lerp(smoothedPos, myTransform.position, Time.smoothDeltaTime * 64);
        lerpShell.position = smoothedPos;
        smoothedRot.x = Mathf.LerpAngle(smoothedRot.x, myTransform.eulerAngles.x, Time.smoothDeltaTime * 64);
        smoothedRot.y = Mathf.LerpAngle(smoothedRot.y, myTransform.eulerAngles.y, Time.smoothDeltaTime * 64);
        smoothedRot.z = Mathf.LerpAngle(smoothedRot.z, myTransform.eulerAngles.z, Time.smoothDeltaTime * 64);
        lerpShell.eulerAngles = smoothedRot;
    }
	void FixedUpdate () {
        if (!initState)
            return;
        Rigidbody myRigidbody = GetComponent<Rigidbody>();
        if (Time.time > shellRemovalTime)
        {
            Destroy(lerpShell.gameObject);
            Destroy(gameObject);
        }
        // True only during the first physics step after Init, so torque is applied once.
        if (startTime + Time.fixedDeltaTime > Time.time)
        {
            rotateAmt = 0.1f;
            // Side spin scales shellRotateSide by a value between 0.1 and 0.175, and upward spin
            // scales shellRotateUp by a value between 0.4 and 0.6.
            myRigidbody.AddRelativeTorque(Vector3.up * (UnityEngine.Random.Range(rotateAmt * 1.75f, rotateAmt) * shellRotateSide));
            myRigidbody.AddRelativeTorque(Vector3.right * (UnityEngine.Random.Range(rotateAmt * 4, rotateAmt * 6) * (shellRotateUp)));
        }
        // After half a second the shell and its follower are detached from the gun and move in
        // world space.
        if ((startTime + 0.5f < Time.time) && parentState)
        {
            myTransform.parent = null;
            lerpShell.parent = null;
        }
    }
	void OnCollisionEnter(Collision collision) {
        // soundState limits the sound to the first collision; later bounces are silent.
        if (soundState)
        {
            if (shellSounds.Count > 0)
            {
                AudioSource.PlayClipAtPoint(shellSounds[UnityEngine.Random.Range(0, shellSounds.Count)], transform.position, 0.75f);
            }
            soundState = false;
        }
	}
}
