/*
 * Drives a physics-based character every frame from keyboard and mouse input. Horizontal input
 * starts a timed step that moves the player and applies torque, both shaped by curves; between
 * steps, optional random torque makes the body wobble. The right arm bends toward the mouse,
 * vertical input pushes the upper torso, and a toggle switches between a wobbly arm and a
 * controllable one. While pointing, a trail raycasts forward each frame, and the layer it hits
 * decides whether the level resets, finishes, counts painting progress, counts canvas time or
 * awards a bonus. State is shared through static fields and through properties and methods on the
 * GGC component read by name, so Start must run before the first Update.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ControlsB : MonoBehaviour
{
	public GameObject balloonBase;

	public float movementSpeed = 1f;

	public float movementSpeedUpper = 1f;

	public GameObject player;

	public GameObject upperTorso;

	public GameObject middleCube;

	public float torque = 20f;

	public GameObject rightArmUpper;

	public GameObject rightArmForearm;

	public GameObject rightHand;

	public GameObject head;

	public GameObject headCap;

	public GameObject torso;

	public GameObject generalHeadBase;

	private Component general;

	public GameObject legs;

	public GameObject legsQuad;

	/// <summary>
	/// Leg animation component; Update and ResetPlayer call its methods by name (SetPlayOneShot,
	/// SwitchSet, GoToAndStop, Stop).
	/// </summary>
	private Component legAnim;

	private Component legsPositioning;

	public Transform clothAnchorBottomLeft;

	public Transform clothAnchorBottomRight;

	public GameObject upperArm;

	public Transform leftShoulder;

	public Transform rightShoulder;

	public Transform forearm;

	public Transform hand;

	public AnimationCurve torqueCurve;

	public AnimationCurve movementCurve;

	public float extensionSpeed = 50f;

	public GameObject structureControllable;

	public GameObject structureWobbly;

	public GameObject wobblyArmPrefab;

	/// <summary>
	/// Prefab that StopPointing and ResetPlayer instantiate to replace the current wobbly arm
	/// structure; it must be assigned before either runs.
	/// </summary>
	[NonSerialized]
	public static GameObject currentWobblyArmPrefab;

	/// <summary>
	/// Horizontal speed of the current step, taken from the axis value when the step starts and
	/// scaled each frame by movementCurve.
	/// </summary>
	private float currentMovementX;

	private float currentMovementXUpper;

	/// <summary>
	/// Torque of the current step, including a random offset chosen when the step starts.
	/// </summary>
	private float currentTorque;

	/// <summary>
	/// GGC component fetched in Start; world index, control blocking and level events are all read
	/// or called on it by name.
	/// </summary>
	private Component ggc;

	public GameObject globalFunctions;

	private float aux;

	/// <summary>
	/// Player z rotation in degrees, remapped so that tilts to the other side are negative (350
	/// becomes -10).
	/// </summary>
	private float rotActual;

	private float maxTorque = 3000f;

	/// <summary>
	/// Seconds since the current step began, or -1 when no step is running; Update applies step
	/// motion only while it is zero or more.
	/// </summary>
	private float stepTime;

	public float maxStepTime = 0.3f;

	/// <summary>
	/// True from the start of a step until stepTime reaches maxStepTime; while set, neither new
	/// steps nor the idle leg logic run.
	/// </summary>
	private bool buttonHit;

	public Transform testthing;

	private Vector3 mousePos;

	/// <summary>
	/// Squared distance from pointer to mouse, minus mouseMinDist; compared against mouseMaxDist,
	/// so both act on squared units.
	/// </summary>
	private float sqrMouseDist;

	private float mouseMinDist = 1f;

	private float amount;

	public float mouseMaxDist = 25f;

	public GameObject trail;

	private GameObject oldTrail;

	public GameObject trailPrefab;

	public GameObject trailPrefabPaint;

	private bool trailing;

	private bool pointing;

	/// <summary>
	/// Upper camera x limit for each world, indexed by the GGC currentWorldIndex, so it needs an
	/// entry for every index that reaches the camera clamp.
	/// </summary>
	public float[] cameraConstraint;

	public float cameraFollowSpeed = 2f;

	public Transform pointer;

	public Transform handPointer;

	public Transform handPointer2;

	private GameObject temp;

	/// <summary>
	/// Counts up between random moves; -1 means the interval is not running.
	/// </summary>
	private float randomMoveIntervalTimer = -1f;

	/// <summary>
	/// Counts up during a random move; -1 means no random move is active.
	/// </summary>
	private float randomMoveTimer = -1f;

	public float randomMoveBaseDuration = 1f;

	public float randomMoveBaseInterval = 3f;

	public float randomMoveIntensity = 2000f;

	private float currentRandomDuration = 1f;

	private float currentRandomInterval = 3f;

	private float currentRandomMoveIntensity;

	private bool right = true;

	public float legsAnimChangeAngle = 10f;

	/// <summary>
	/// Set while the idle tilt has moved a cloth anchor to its fixed pose, so the move starts once
	/// per tilt and is reversed once on return.
	/// </summary>
	private bool clothAnchorUpRight;

	private bool clothAnchorUpLeft;

	[NonSerialized]
	public static int currentSideObjectives;

	[NonSerialized]
	public static bool randomMoveOn;

	private float handAngle;

	private Vector3 handForward;

	/// <summary>
	/// Painting colliders the trail has hit since the last StopPointing or ResetPlayer.
	/// </summary>
	private int currentDrawingCollidersHit;

	private GameObject bonusTextGO;

	public GameObject bonusText;

	/// <summary>
	/// Layer mask for the raycast that starts a trail; the second mask is used for hits while
	/// trailing.
	/// </summary>
	private int layerMaskStart = 132096;

	private int layerMask = 428288;

	private RaycastHit hit;

	public GUIText timeText;

	[NonSerialized]
	public static float trailingTime;

	[NonSerialized]
	public static int trailingFrames;

	private bool cantPointNow;

	/// <summary>
	/// Frames the trail ray has hit layer 18 since the last StopPointing or ResetPlayer.
	/// </summary>
	[NonSerialized]
	public static int timeOnCanvas;

	private int currentDrawingCollidersHitTemp;

	/// <summary>
	/// Value of timeOnCanvas saved by the last StopPointing before the counter is cleared.
	/// </summary>
	[NonSerialized]
	public static int timeOnCanvasTemp;

	public float fallAngle = 80f;

	/// <summary>
	/// Player world position captured in Start; Update topples the player when its local y drops
	/// 0.3 below this y.
	/// </summary>
	[NonSerialized]
	public static Vector3 origPos;

	private Vector3 origPosArtSchool1;

	private Vector3 origPosArtSchool2;

	/// <summary>
	/// Only its y is used, by ResetPlayer, as the height to move the player back to.
	/// </summary>
	[NonSerialized]
	public static Vector3 currentResetPos;

	public AnimationCurve clothAnchorMoveCurve;

	private float clothAnchorMoveTime = 1f;

	private float clothAnchorMoveMaxX = 8.5f;

	private float clothAnchorMoveMaxY = 3f;

	public AnimationCurve clothAnchorMoveCurveToFixed;

	private float clothAnchorMoveTimeToFixed = 0.25f;

	private bool movingClothToFixed;

	private bool movingLeftAnchorToFixed;

	private bool movingRightAnchorToFixed;

	private float clothAnchorMoveMaxXFixed = 6f;

	/// <summary>
	/// Runs nothing while GGC blockControls is true. Otherwise it handles, in order: step input or
	/// idle leg pose, step or random-move physics, arm aiming, torso push, pointing toggle, camera
	/// follow, topple checks, and trail start and hits.
	/// </summary>
	public virtual void Update()
	{
		if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.ggc, "blockControls")))
		{
			if (!this.buttonHit)
			{
				// A step starts only when no step is running, and never in world 1.
				if (Input.GetAxis("Horizontal") != 0.0f)
				{
					if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 1))
					{
						this.buttonHit = true;
						this.stepTime = 0f;
						this.randomMoveTimer = -1f;
						this.randomMoveIntervalTimer = -1f;
						this.currentMovementX = Input.GetAxis("Horizontal") * this.movementSpeed;
						// Random.Range with ints excludes the upper bound, so with torque 20 and
						// an axis value of 1 the step torque is between -1980 and 2019.
						this.currentTorque = Input.GetAxis("Horizontal") * (this.torque + UnityEngine.Random.Range(-2000, 2000));
						UnityRuntimeServices.Invoke(this.legAnim, "SetPlayOneShot", new object[] { "step", "idle" }, typeof(MonoBehaviour));
						if (!(Input.GetAxis("Horizontal") >= 0.0f))
						{
							Vector3 localScale = this.legs.transform.localScale;
							localScale.x = -1;
							this.legs.transform.localScale = localScale;
						}
						else
						{
							Vector3 localScale = this.legs.transform.localScale;
							localScale.x = 1;
							this.legs.transform.localScale = localScale;
						}
						// Lifts the cloth anchor on the side given by the direction of movement.
						StartCoroutine_Auto(this.MoveClothAnchor(Input.GetAxis("Horizontal") < 0.0f));
					}
				}
				else
				{
					// With no horizontal input, the legs and cloth follow how far the body leans.
					this.rotActual = this.player.transform.eulerAngles.z;
					if (!(this.rotActual <= 200.0f))
					{
						this.rotActual -= 360f;
					}
					// With legsAnimChangeAngle 10, a rotActual of -15 flips the legs to scale x
					// -1, while 5 leaves them as they are.
					if (Mathf.Abs(this.rotActual) > this.legsAnimChangeAngle)
					{
						if (!(this.rotActual >= 0.0f))
						{
							Vector3 localScale = this.legs.transform.localScale;
							localScale.x = -1;
							this.legs.transform.localScale = localScale;
						}
						else
						{
							Vector3 localScale = this.legs.transform.localScale;
							localScale.x = 1;
							this.legs.transform.localScale = localScale;
						}
					}
					if (Mathf.Abs(this.rotActual) > this.legsAnimChangeAngle)
					{
						UnityRuntimeServices.Invoke(this.legAnim, "SwitchSet", new object[] { "step" }, typeof(MonoBehaviour));
						UnityRuntimeServices.Invoke(this.legAnim, "GoToAndStop", new object[] { 2 }, typeof(MonoBehaviour));
						UnityRuntimeServices.Invoke(this.legAnim, "Stop", new object[0], typeof(MonoBehaviour));
						// The flag is checked before the coroutine starts, so holding the lean
						// keeps only one fixed-pose move running per side.
						if (!(this.rotActual >= 0.0f))
						{
							if (!this.clothAnchorUpRight)
							{
								this.clothAnchorUpRight = true;
								StartCoroutine_Auto(this.MoveClothAnchorToFixed(true, false));
							}
						}
						else if (!this.clothAnchorUpLeft)
						{
							this.clothAnchorUpLeft = true;
							StartCoroutine_Auto(this.MoveClothAnchorToFixed(false, false));
						}
					}
					else
					{
						// Back near upright: legs return to the idle frame and any raised anchor
						// plays its fixed-pose curve backwards.
						UnityRuntimeServices.Invoke(this.legAnim, "GoToAndStop", new object[] { 1 }, typeof(MonoBehaviour));
						UnityRuntimeServices.Invoke(this.legAnim, "SwitchSet", new object[] { "idle" }, typeof(MonoBehaviour));
						UnityRuntimeServices.Invoke(this.legAnim, "Stop", new object[0], typeof(MonoBehaviour));
						if (this.clothAnchorUpRight)
						{
							this.clothAnchorUpRight = false;
							StartCoroutine_Auto(this.MoveClothAnchorToFixed(true, true));
						}
						if (this.clothAnchorUpLeft)
						{
							this.clothAnchorUpLeft = false;
							StartCoroutine_Auto(this.MoveClothAnchorToFixed(false, true));
						}
					}
				}
			}
			if (!(this.stepTime < 0.0f))
			{
				this.stepTime += Time.deltaTime;
				// Both curves take stepTime divided by maxStepTime; with maxStepTime 0.3, a
				// stepTime of 0.15 samples them at 0.5.
				this.player.transform.Translate(this.currentMovementX * this.movementCurve.Evaluate(this.stepTime / this.maxStepTime) * Time.deltaTime, 0f, 0f);
				this.player.rigidbody.AddRelativeTorque(0f, 0f, this.currentTorque * this.torqueCurve.Evaluate(this.stepTime / this.maxStepTime) * Time.deltaTime);
				if (!(this.stepTime < this.maxStepTime))
				{
					this.stepTime = -1f;
					this.buttonHit = false;
					// Ending a step starts the random-move interval from zero, so random wobble
					// resumes only after a quiet gap.
					this.randomMoveIntervalTimer = 0f;
				}
			}
			else if (ControlsB.randomMoveOn)
			{
				if (!(this.randomMoveTimer < 0.0f))
				{
					this.player.rigidbody.AddRelativeTorque(0f, 0f, this.currentRandomMoveIntensity * Time.deltaTime);
					this.randomMoveTimer += Time.deltaTime;
					// Duration is 1 ± 0.3 s by default; at its end a new interval of 3 ± 0.5 s is
					// chosen.
					if (!(this.randomMoveTimer <= this.currentRandomDuration))
					{
						this.randomMoveTimer = -1f;
						this.randomMoveIntervalTimer = 0f;
						this.currentRandomInterval = this.randomMoveBaseInterval + UnityEngine.Random.Range(-0.5f, 0.5f);
					}
				}
				else if (!(this.randomMoveIntervalTimer < 0.0f))
				{
					this.randomMoveIntervalTimer += Time.deltaTime;
					if (!(this.randomMoveIntervalTimer <= this.currentRandomInterval))
					{
						this.randomMoveTimer = 0f;
						this.currentRandomDuration = this.randomMoveBaseDuration + UnityEngine.Random.Range(-0.3f, 0.3f);
						// Int Range gives an intensity from 1500 to 2499 by default, so the shake
						// factor passed next runs from 0.6 to just under 1.
						this.currentRandomMoveIntensity = this.randomMoveIntensity + UnityEngine.Random.Range(-500, 500);
						UnityRuntimeServices.Invoke(this.ggc, "ScreenShake", new object[] { this.currentRandomMoveIntensity / (this.randomMoveIntensity + 500f) }, typeof(MonoBehaviour));
					}
				}
			}
			this.mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Putting the mouse point at the pointer depth keeps the LookAt calls in the play
			// plane.
			this.mousePos.z = this.pointer.position.z;
			this.pointer.LookAt(this.mousePos);
			this.handPointer.LookAt(this.mousePos);
			this.upperArm.transform.parent.rotation = Quaternion.LookRotation(this.pointer.forward, this.upperArm.transform.parent.up);
			this.sqrMouseDist = (this.mousePos - this.pointer.position).sqrMagnitude - this.mouseMinDist;
			// Example: a mouse 3 units away gives 9 - 1 = 8, 8 / 25 = 0.32, amount 0.68, so the
			// upper arm turns -108.8 degrees and the forearm -98.6; from about 5.1 units out
			// amount is 0 and the arm is straight.
			this.amount = 1f - Mathf.Clamp01(this.sqrMouseDist / this.mouseMaxDist);
			this.upperArm.transform.localRotation = Quaternion.Euler(90f, this.amount * -160f, 0f);
			this.forearm.transform.localRotation = Quaternion.Euler(0f, 0f, this.amount * -145f);
			this.handForward = this.handPointer.forward;
			// Flattening z keeps the hand facing within the plane, with -z as its up.
			this.handForward.z = 0f;
			this.hand.rotation = Quaternion.LookRotation(this.handForward, new Vector3(0f, 0f, -1f));
			if (Input.GetAxis("Vertical") != 0.0f && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.ggc, "draggingSlider")) && !RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.ggc, "clickingInterface")))
			{
				// Scaled by deltaTime, so the push per frame grows with frame time.
				this.currentMovementXUpper = Input.GetAxis("Vertical") * this.movementSpeedUpper * Time.deltaTime;
				this.upperTorso.rigidbody.AddRelativeForce(this.currentMovementXUpper, 0f, 0f);
			}
			if (Input.GetButtonDown("Start/Stop Pointing"))
			{
				// Pointing cannot be toggled after a level finish sets cantPointNow, nor in world
				// 1.
				if (!this.cantPointNow && !RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 1))
				{
					if (this.pointing)
					{
						this.StopPointing();
					}
					else
					{
						this.pointing = true;
						this.structureWobbly.SetActive(false);
						this.structureControllable.SetActive(true);
					}
				}
			}
			// Camera x: world 3 pins it at 0, world 1 leaves it alone, and every other world eases
			// toward the player x in the camera parent's space, clamped to between 0 and
			// cameraConstraint for that world.
			if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 3))
			{
				if (!RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 1))
				{
					float cameraX = Mathf.Clamp(Mathf.Lerp(Camera.main.transform.localPosition.x, Camera.main.transform.parent.InverseTransformPoint(this.player.transform.position).x, Time.deltaTime * this.cameraFollowSpeed), 0f, this.cameraConstraint[RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"))]);
					Vector3 localPosition = Camera.main.transform.localPosition;
					localPosition.x = cameraX;
					Camera.main.transform.localPosition = localPosition;
				}
			}
			else
			{
				Vector3 localPosition = Camera.main.transform.localPosition;
				localPosition.x = 0f;
				Camera.main.transform.localPosition = localPosition;
			}
			// The player topples when its z angle lies between fallAngle and 360 - fallAngle,
			// which is 80 to 280 degrees by default.
			if (!(this.player.transform.eulerAngles.z < this.fallAngle))
			{
				if (!(this.player.transform.eulerAngles.z > 360f - this.fallAngle))
				{
					this.Topple();
				}
			}
			if (!(this.player.transform.localPosition.y >= ControlsB.origPos.y - 0.3f))
			{
				this.Topple();
			}
			// Starting a trail replaces the trail object with a fresh prefab instance under the
			// same parent, the painting prefab in world 0; the trailing flag keeps this to once
			// per pointing session.
			if (this.pointing && !this.trailing && Physics.Raycast(this.trail.transform.position, Vector3.forward, out this.hit, 1000f, this.layerMaskStart))
			{
				this.trailing = true;
				this.oldTrail = this.trail;
				if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 0))
				{
					this.trail = (GameObject)UnityEngine.Object.Instantiate(this.trailPrefabPaint, this.oldTrail.transform.position, Quaternion.identity);
					UnityRuntimeServices.Invoke(this.ggc, "StartedPainting", new object[0], typeof(MonoBehaviour));
				}
				else
				{
					this.trail = (GameObject)UnityEngine.Object.Instantiate(this.trailPrefab, this.oldTrail.transform.position, Quaternion.identity);
				}
				this.trail.transform.parent = this.oldTrail.transform.parent;
				UnityEngine.Object.Destroy(this.oldTrail);
			}
			if (this.trailing)
			{
				ControlsB.trailingTime += Time.deltaTime;
				ControlsB.trailingFrames++;
				// Format "0.#" shows one optional decimal, so 3.14 seconds reads "3.1" and 3.0
				// reads "3".
				this.timeText.text = ControlsB.trailingTime.ToString("0.#");
				if (Physics.Raycast(this.trail.transform.position, Vector3.forward, out this.hit, 1000f, this.layerMask))
				{
					// The layer of the hit object picks the outcome: 8 resets the level, 11
					// finishes it, 17 counts painting progress, 18 counts canvas time, and any
					// other layer is a bonus pickup.
					if (this.hit.collider.gameObject.layer == 8)
					{
						this.ResetPlayer();
						UnityRuntimeServices.Invoke(this.ggc, "RunIntoWall", new object[0], typeof(MonoBehaviour));
						UnityRuntimeServices.Invoke(this.ggc, "ReloadCurrent", new object[0], typeof(MonoBehaviour));
					}
					else if (this.hit.collider.gameObject.layer == 11)
					{
						UnityRuntimeServices.Invoke(this.ggc, "FinishCurrentLevel", new object[0], typeof(MonoBehaviour));
						this.StopPointing();
						// Blocks pointing and all controls after finishing, until ResetPlayer
						// clears cantPointNow.
						this.cantPointNow = true;
						RuntimeServices.SetProperty(this.ggc, "blockControls", true);
					}
					else if (this.hit.collider.gameObject.layer == 17)
					{
						this.currentDrawingCollidersHit++;
						// Moving the collider to layer 9 stops the same collider being counted
						// again; StopPointing in world 0 returns painting colliders to 17.
						this.hit.collider.gameObject.layer = 9;
						// Finishes once hits reach 85 percent of the painting's colliderAmount, so
						// 40 colliders need 34 hits.
						if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", this.currentDrawingCollidersHit, RuntimeServices.InvokeBinaryOperator("op_Multiply", UnityRuntimeServices.GetProperty(UnityRuntimeServices.GetProperty(this.ggc, "currentPainting"), "colliderAmount"), 0.85f))))
						{
							this.StopPointing();
							UnityRuntimeServices.Invoke(this.ggc, "FinishCurrentLevel", new object[0], typeof(MonoBehaviour));
							this.StopPointing();
							this.cantPointNow = true;
							RuntimeServices.SetProperty(this.ggc, "blockControls", true);
						}
					}
					else if (this.hit.collider.gameObject.layer == 18)
					{
						ControlsB.timeOnCanvas++;
					}
					else
					{
						ControlsB.currentSideObjectives++;
						this.bonusTextGO = (GameObject)UnityEngine.Object.Instantiate(this.bonusText, Camera.main.WorldToViewportPoint(this.hit.collider.gameObject.transform.position), Quaternion.identity);
						// The label reads "+" followed by the points of GGC bonusTypes entry 2,
						// and the pickup object is then destroyed.
						this.bonusTextGO.guiText.text = (string)RuntimeServices.Coerce(RuntimeServices.InvokeBinaryOperator("op_Addition", "+", UnityRuntimeServices.GetProperty(RuntimeServices.GetSlice(this.ggc, "bonusTypes", new object[] { 2 }), "points")), typeof(string));
						UnityEngine.Object.Destroy(this.hit.collider.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends a pointing session: in world 0 it first returns every painting collider to layer 17 so
	/// they can be counted again, then hides the trail, swaps in a fresh wobbly arm and saves the
	/// hit and canvas counters into their Temp copies before zeroing them.
	/// </summary>
	public virtual void StopPointing()
	{
		if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetProperty(this.ggc, "currentWorldIndex"), 0))
		{
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.ggc, "currentPaintingColliders")))
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(UnityRuntimeServices.GetProperty(this.ggc, "currentPaintingColliders"));
				while (enumerator.MoveNext())
				{
					Transform colliderTransform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
					colliderTransform.gameObject.layer = 17;
					UnityRuntimeServices.Update(enumerator, colliderTransform);
				}
			}
		}
		this.trail.SetActive(false);
		this.pointing = false;
		this.trailing = false;
		this.temp = this.structureWobbly;
		// The new wobbly arm takes the old one's position and parent before the old one is
		// destroyed.
		this.structureWobbly = (GameObject)UnityEngine.Object.Instantiate(ControlsB.currentWobblyArmPrefab, this.temp.transform.position, Quaternion.identity);
		this.structureWobbly.transform.parent = this.temp.transform.parent;
		UnityEngine.Object.Destroy(this.temp);
		this.structureControllable.SetActive(false);
		this.currentDrawingCollidersHitTemp = this.currentDrawingCollidersHit;
		this.currentDrawingCollidersHit = 0;
		ControlsB.timeOnCanvasTemp = ControlsB.timeOnCanvas;
		ControlsB.timeOnCanvas = 0;
	}

	/// <summary>
	/// Hands the topple event to GGC; Update may call this on every frame the tilt or height test
	/// holds.
	/// </summary>
	public virtual void Topple()
	{
		UnityRuntimeServices.Invoke(this.ggc, "Topple", new object[0], typeof(MonoBehaviour));
	}

	public virtual void ResetTime()
	{
		ControlsB.trailingTime = 0f;
		ControlsB.trailingFrames = 0;
		this.timeText.text = "0";
	}

	/// <summary>
	/// Puts the player back at the reset height with rotations, velocities, counters, pointing
	/// state, leg pose, cloth anchors and arm structure cleared. GGC ResetWorldPosition is called
	/// after the y move and before the rotations and velocities are cleared.
	/// </summary>
	public virtual void ResetPlayer()
	{
		Vector3 position = this.player.transform.position;
		position.y = ControlsB.currentResetPos.y;
		this.player.transform.position = position;
		UnityRuntimeServices.Invoke(this.ggc, "ResetWorldPosition", new object[0], typeof(MonoBehaviour));
		this.player.transform.rotation = Quaternion.identity;
		this.player.rigidbody.angularVelocity = Vector3.zero;
		this.player.rigidbody.velocity = Vector3.zero;
		this.upperTorso.rigidbody.velocity = Vector3.zero;
		this.upperTorso.rigidbody.angularVelocity = Vector3.zero;
		this.upperTorso.transform.rotation = Quaternion.identity;
		Vector3 localPosition = this.upperTorso.transform.localPosition;
		localPosition.x = 0f;
		this.upperTorso.transform.localPosition = localPosition;
		this.middleCube.rigidbody.velocity = Vector3.zero;
		this.middleCube.rigidbody.angularVelocity = Vector3.zero;
		this.middleCube.transform.rotation = Quaternion.identity;
		localPosition = this.middleCube.transform.localPosition;
		localPosition.x = 0f;
		this.middleCube.transform.localPosition = localPosition;
		this.rightArmUpper.rigidbody.velocity = Vector3.zero;
		this.rightArmUpper.rigidbody.angularVelocity = Vector3.zero;
		this.rightArmForearm.rigidbody.velocity = Vector3.zero;
		this.rightArmForearm.rigidbody.angularVelocity = Vector3.zero;
		this.rightHand.rigidbody.velocity = Vector3.zero;
		this.rightHand.rigidbody.angularVelocity = Vector3.zero;
		this.head.rigidbody.velocity = Vector3.zero;
		this.head.rigidbody.angularVelocity = Vector3.zero;
		this.headCap.rigidbody.velocity = Vector3.zero;
		this.headCap.rigidbody.angularVelocity = Vector3.zero;
		this.currentDrawingCollidersHit = 0;
		ControlsB.currentSideObjectives = 0;
		this.randomMoveTimer = -1f;
		ControlsB.timeOnCanvas = 0;
		this.trail.SetActive(false);
		this.trailing = false;
		this.pointing = false;
		this.cantPointNow = false;
		UnityRuntimeServices.Invoke(this.legAnim, "GoToAndStop", new object[] { 1 }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(this.legAnim, "SwitchSet", new object[] { "idle" }, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(this.legAnim, "Stop", new object[0], typeof(MonoBehaviour));
		if (this.clothAnchorUpRight)
		{
			this.clothAnchorUpRight = false;
			StartCoroutine_Auto(this.MoveClothAnchorToFixed(true, true));
		}
		if (this.clothAnchorUpLeft)
		{
			this.clothAnchorUpLeft = false;
			StartCoroutine_Auto(this.MoveClothAnchorToFixed(false, true));
		}
		this.temp = this.structureWobbly;
		this.structureWobbly = (GameObject)UnityEngine.Object.Instantiate(ControlsB.currentWobblyArmPrefab, this.temp.transform.position, Quaternion.identity);
		this.structureWobbly.transform.parent = this.temp.transform.parent;
		// Unlike StopPointing, this also clears the new arm's local rotation.
		this.structureWobbly.transform.localRotation = Quaternion.identity;
		UnityEngine.Object.Destroy(this.temp);
		this.structureControllable.SetActive(false);
		((LegsPositioning)this.legs.GetComponent(typeof(LegsPositioning))).Reset();
		// Finally, every direct child of the player with a non-kinematic rigidbody is set upright
		// and stopped; UnityRuntimeServices.Update writes each change back to the enumerator.
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(this.player.transform);
		while (enumerator2.MoveNext())
		{
			Transform child = (Transform)RuntimeServices.Coerce(enumerator2.Current, typeof(Transform));
			if ((bool)child.rigidbody && !child.rigidbody.isKinematic)
			{
				child.rotation = Quaternion.identity;
				UnityRuntimeServices.Update(enumerator2, child);
				child.rigidbody.angularVelocity = Vector3.zero;
				UnityRuntimeServices.Update(enumerator2, child);
				child.rigidbody.velocity = Vector3.zero;
				UnityRuntimeServices.Update(enumerator2, child);
			}
		}
	}

	/// <summary>
	/// Caches the leg, positioning, General and GGC components and records origPos; Update relies
	/// on legAnim and ggc being set here.
	/// </summary>
	public virtual void Start()
	{
		this.legAnim = (anim_characterAbridged)this.legsQuad.GetComponent(typeof(anim_characterAbridged));
		this.legsPositioning = (LegsPositioning)this.legs.GetComponent(typeof(LegsPositioning));
		UnityRuntimeServices.Invoke(this.legAnim, "Initialize", new object[0], typeof(MonoBehaviour));
		this.general = (General)this.generalHeadBase.GetComponent(typeof(General));
		this.ggc = (GGC)this.globalFunctions.GetComponent(typeof(GGC));
		ControlsB.origPos = this.player.transform.position;
	}

	/// <summary>
	/// The right flag picks the left anchor with sign -1; false picks the right anchor with sign
	/// +1. For clothAnchorMoveTime (1 s) it sets x to 8.5 times the curve times sign and y to 3
	/// times the curve, once per frame, sampling at t divided by the duration.
	/// </summary>
	public virtual IEnumerator MoveClothAnchor(bool right)
	{
		Transform anchor = null;
		float sign = 1f;
		if (!right)
		{
			anchor = this.clothAnchorBottomRight;
		}
		else
		{
			anchor = this.clothAnchorBottomLeft;
			sign = -1f;
		}
		float t = 0f;
		while (t < this.clothAnchorMoveTime)
		{
			Vector3 position = anchor.localPosition;
			position.x = this.clothAnchorMoveMaxX * this.clothAnchorMoveCurve.Evaluate(t / this.clothAnchorMoveTime) * sign;
			anchor.localPosition = position;
			position = anchor.localPosition;
			position.y = this.clothAnchorMoveMaxY * this.clothAnchorMoveCurve.Evaluate(t / this.clothAnchorMoveTime);
			anchor.localPosition = position;
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
		}
	}

	/// <summary>
	/// Returns both cloth anchors to local x and y of 0, leaving z unchanged.
	/// </summary>
	public virtual void ResetClothAnchors()
	{
		Vector3 localPosition = this.clothAnchorBottomRight.localPosition;
		localPosition.x = 0f;
		this.clothAnchorBottomRight.localPosition = localPosition;
		localPosition = this.clothAnchorBottomRight.localPosition;
		localPosition.y = 0f;
		this.clothAnchorBottomRight.localPosition = localPosition;
		localPosition = this.clothAnchorBottomLeft.localPosition;
		localPosition.x = 0f;
		this.clothAnchorBottomLeft.localPosition = localPosition;
		localPosition = this.clothAnchorBottomLeft.localPosition;
		localPosition.y = 0f;
		this.clothAnchorBottomLeft.localPosition = localPosition;
	}

	/// <summary>
	/// Moves one anchor along clothAnchorMoveCurveToFixed over 0.25 s, with x up to 6 and y up to
	/// 3, choosing the anchor and sign as MoveClothAnchor does. Forward runs t from 0 upward;
	/// reverse runs it from 0.25 down, playing the curve backwards; t 0.125 samples the curve at
	/// 0.5.
	/// </summary>
	public virtual IEnumerator MoveClothAnchorToFixed(bool right, bool reverse)
	{
		Transform anchor = null;
		float sign = 1f;
		if (!right)
		{
			anchor = this.clothAnchorBottomRight;
		}
		else
		{
			anchor = this.clothAnchorBottomLeft;
			sign = -1f;
		}
		float t = 0f;
		if (reverse)
		{
			t = this.clothAnchorMoveTimeToFixed;
			while (t > 0f)
			{
				Vector3 position = anchor.localPosition;
				position.x = this.clothAnchorMoveMaxXFixed * this.clothAnchorMoveCurveToFixed.Evaluate(t / this.clothAnchorMoveTimeToFixed) * sign;
				anchor.localPosition = position;
				position = anchor.localPosition;
				position.y = this.clothAnchorMoveMaxY * this.clothAnchorMoveCurveToFixed.Evaluate(t / this.clothAnchorMoveTimeToFixed);
				anchor.localPosition = position;
				yield return new WaitForEndOfFrame();
				t -= Time.deltaTime;
			}
		}
		else
		{
			t = 0f;
			while (t < this.clothAnchorMoveTimeToFixed)
			{
				Vector3 position = anchor.localPosition;
				position.x = this.clothAnchorMoveMaxXFixed * this.clothAnchorMoveCurveToFixed.Evaluate(t / this.clothAnchorMoveTimeToFixed) * sign;
				anchor.localPosition = position;
				position = anchor.localPosition;
				position.y = this.clothAnchorMoveMaxY * this.clothAnchorMoveCurveToFixed.Evaluate(t / this.clothAnchorMoveTimeToFixed);
				anchor.localPosition = position;
				yield return new WaitForEndOfFrame();
				t += Time.deltaTime;
			}
		}
	}
}
