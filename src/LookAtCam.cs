/*
 * Orbits the camera around a followed dog. Whenever SetPlayer or ExitMode starts a tween, the
 * camera eases into its new position, and after the tween it tracks the target rigidly. The target
 * is the player position plus an offset built from height and distance, turned by angle about the
 * vertical and pushed inside the room limits by checkNewPos. ExitMode instead tweens to a given
 * pose and runs a callback when the camera arrives. Each frame, decor and room-obstacle objects
 * between the dog and the camera have their renderers turned off, and the previous frame's are
 * turned back on.
 */
using UnityEngine;
using System.Collections;
using logger;
using item;
using System;
using System.Collections.Generic;

public class LookAtCam : MonoBehaviour
{
		public Transform player;
		public float height = DEFAULT_HEIGHT;
		public float distance = DEFAULT_DISTANCE;
		public float moveSpeed = 1.0f;
		private GameObject curItem;
		/// <summary>
		/// Built from height and distance only in Start and SetPlayer, so later changes to those
		/// two take effect at the next SetPlayer.
		/// </summary>
		private Vector3 cameraOffset;
		private Vector3 offsetX;
		private Vector3 targetPosition;
		private Quaternion targetRotation;
		public bool isStarted = false;
		private float smooth = 0.5f;
		/// <summary>
		/// Orbit yaw in degrees about the dog; Update turns the offset vector by this.
		/// </summary>
		public float angle = 0.0f;
		public float curTime = 0.0f;
		/// <summary>
		/// Keep the camera's x and z within 2.8 of the world origin in both directions.
		/// </summary>
		private float maxPosDisance = 2.8f;
		private float maxNegDistance = -2.8f;
		/// <summary>
		/// Called once when a tween ends; Update clears it before calling, so the callback can set
		/// up another.
		/// </summary>
		public Action tweenComplete = null;
		public Action cur = null;

		/// <summary>
		/// Degrees added to the pitch of the look rotation; setCameraToClose uses -20.
		/// </summary>
		public int offsetAngleY = 0;
		public float tweenTime = MIN_TWEEN_TIME;
		private bool inTween;
		private float tweenStartTime;
		private float tweenEndTime;
		public Vector3 tweenStartPosition;
		public readonly float FOCUS_TIMER = 5f;

		public float focusCurrontTime {
				get;
				set;
		}

		public bool startFocusTimer = true;

		/// <summary>
		/// Objects hidden in the last frame; each frame restores them before raycasting again.
		/// </summary>
		private IList<GameObject> itemsToHide = new List<GameObject> ();

		private void Start ()
		{
				startFocusTimer = true;
				isStarted = true;
				InitValues ();
				cameraOffset = new Vector3 (0, height, distance);
		}

		/// <summary>
		/// dif is a fraction of a full turn, e.g. 0.25 adds 90 degrees. Stopping the dog's target
		/// focus and zeroing focusCurrontTime let the user's turn take over.
		/// </summary>
		public void Rotate (float dif)
		{
				player.GetComponent<DogAI> ().locomotion.StopTargetFocus ();
				focusCurrontTime = 0;
				angle += dif * 360.0f;
		}

		public void SetPlayer (Transform dog, bool gotoFace = false)
		{
				GameScene gameScene = GameScene.instance;
				cameraOffset = new Vector3 (0, height, distance);
				player = dog;
				tweenComplete = null;
				// gotoFace puts the camera in front of the dog, at the dog's yaw plus 180;
				// otherwise the camera swings 180 degrees from its current yaw.
				if (gotoFace)
						angle = dog.rotation.eulerAngles.y + 180.0f;
				else
						angle = transform.rotation.eulerAngles.y + 180.0f; 
				
				// The slower tween is used when angle minus the camera's yaw is under 90 or over
				// 180. For example, dog yaw 0 and camera yaw 0 give 180 and the 0.8 s tween, while
				// dog yaw 270 and camera yaw 0 give 450 and 1.2 s.
				if (angle - transform.rotation.eulerAngles.y < 90 || angle - transform.rotation.eulerAngles.y > 180)
						tweenTime = MAX_TWEEN_TIME;
				else
						tweenTime = MIN_TWEEN_TIME;
				
				// Before Start has run, the tween state is left for Start to set.
				if (isStarted) {
						InitValues ();
				}
		}

		public static readonly float MIN_TWEEN_TIME = 0.8f;
		public static readonly float MAX_TWEEN_TIME = 1.2f;
		public static readonly float DEFAULT_DISTANCE = 1.8f;
		public static readonly float CLOSE_DISTANCE = 1.0f;
		public static readonly float DEFAULT_HEIGHT = 0.8f;
		public static readonly float CLOSE_HEIGHT = 0.6f;

		/// <summary>
		/// Starts a tween from wherever the camera stands now.
		/// </summary>
		private void InitValues ()
		{
				curTime = 0;
				inTween = true;
				tweenStartTime = Time.time;
				tweenEndTime = tweenStartTime + tweenTime;
				tweenStartPosition = transform.position;
		}

		/// <summary>
		/// Releases the dog and tweens to the given pose. With player null, Update leaves
		/// targetPosition alone, so the camera ends exactly there and complete runs once.
		/// </summary>
		public void ExitMode (Vector3 position, Quaternion rotation, Action complete)
		{
				if (player != null && player.GetComponent<DogAI> () != null) {
						player.GetComponent<DogAI> ().locomotion.StopTargetFocus ();
				}
		
				player = null;
				InitValues ();
				targetPosition = position;
				targetRotation = rotation;
				tweenComplete = complete;
				for (int i = 0; i < itemsToHide.Count; i++) {
						if (itemsToHide [i] == null)
								continue;
						Renderer[] rend = itemsToHide [i].GetComponentsInChildren<Renderer> ();
						for (int j = 0; j < rend.Length; j++)
								rend [j].enabled = true;
						ItemController item = itemsToHide [i].GetComponent<ItemController> ();
						if (item != null)
								item.SetItemState ();
				}
				
				// Resets the close-up values, so the next SetPlayer builds a normal offset.
				distance = DEFAULT_DISTANCE;
				height = DEFAULT_HEIGHT;
				offsetAngleY = 0;
				ResetFocusTimer ();		
		}

		/// <summary>
		/// distance and height reach the offset only at the next SetPlayer; the -20 degree tilt
		/// applies at once.
		/// </summary>
		public void setCameraToClose ()
		{
				offsetAngleY = -20;
				distance = CLOSE_DISTANCE;
				height = CLOSE_HEIGHT;
		}

		public void ResetFocusTimer ()
		{
				focusCurrontTime = 0;
				startFocusTimer = true;
		}

		void Update ()
		{
				if (player != null) {
						offsetX = Quaternion.AngleAxis (angle, Vector3.up) * cameraOffset;	
						targetPosition = checkNewPos (player.position + offsetX);
						targetRotation = Quaternion.LookRotation (player.position - targetPosition);
						// Tilts the look-at rotation about x by offsetAngleY.
						targetRotation.eulerAngles = new Vector3 (targetRotation.eulerAngles.x + offsetAngleY, targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
				}
		
				// The end of the tween is judged by curTime, the sum of frame times, against
				// tweenTime.
				if (curTime >= tweenTime) {
						if (inTween && tweenComplete != null) { 
								cur = tweenComplete; 
								tweenComplete = null;
								cur (); 
						}
						inTween = false;	
				}
		
				if (inTween) {
				
						float t = (Time.time - tweenStartTime) / (tweenEndTime - tweenStartTime);
						// Ease-out: t of 0.5 becomes 0.75 and t of 1 stays 1; Lerp clamps any
						// value beyond 1.
						t = 2 * t - t * t;
						// Moves from a fixed start toward a target that may itself be moving with
						// the dog.
						transform.position = Vector3.Lerp (tweenStartPosition, targetPosition, t);
						// The rotation closes a share of the remaining gap, and that share grows
						// as the time left shrinks.
						transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, t * Time.deltaTime / (tweenTime - curTime));
					
						curTime += Time.deltaTime;
				
				} else {
						// After the tween, the camera snaps to the target every frame.
						transform.position = targetPosition;
						transform.rotation = targetRotation;
				}

				if (player) {
						for (int i = 0; i < itemsToHide.Count; i++) {
								if (itemsToHide [i] == null)
										continue;
								Renderer[] rend = itemsToHide [i].GetComponentsInChildren<Renderer> ();
								for (int j = 0; j < rend.Length; j++)
										rend [j].enabled = true;
								ItemController item = itemsToHide [i].GetComponent<ItemController> ();
								if (item != null)
										item.SetItemState ();
						}
				
						itemsToHide.Clear ();
						// Rays start 0.2 above the dog's position and end at the camera, so
						// anything in between is found.
						Vector3 origin = player.position + Vector3.up / 5;

						RaycastHit[] hits = Physics.RaycastAll (origin, transform.position - origin, Vector3.Distance (transform.position, origin));
						for (int i = 0; i < hits.Length; i++) {
								// Only objects on the "decors" layer or tagged "roomobstacle" are
								// hidden, together with all their child renderers.
								if (hits [i].collider.gameObject.layer == LayerMask.NameToLayer ("decors") || hits [i].collider.gameObject.tag.Equals ("roomobstacle")) {
										curItem = hits [i].collider.gameObject;
										itemsToHide.Add (curItem);
										Renderer[] rend = curItem.GetComponentsInChildren<Renderer> ();
										for (int j = 0; j < rend.Length; j++)
												rend [j].enabled = false;
								}
						}

				}

		}

		/// <summary>
		/// Clamps x and z to the 2.8 limits and lifts the camera by the amount each clamped axis
		/// was pushed in, capped at 0.5. For example, x 3.1 and z -3.0 add 0.3 and then 0.2, a lift
		/// of 0.5. The local height hides the field of the same name.
		/// </summary>
		private Vector3 checkNewPos (Vector3 wantedPos)
		{
				float height = 0;
				float add = 0;
				if (wantedPos.x < maxNegDistance) {
						add = maxNegDistance - wantedPos.x;
						wantedPos.x = maxNegDistance;
				} else if (wantedPos.x > maxPosDisance) {
						add = wantedPos.x - maxPosDisance;
						wantedPos.x = maxPosDisance;
				}	

				height = height + add > 0.5f ? 0.5f : height + add;
				if (wantedPos.z < maxNegDistance) {
						add = maxNegDistance - wantedPos.z;
						wantedPos.z = maxNegDistance;
				} else if (wantedPos.z > maxPosDisance) {
						add = wantedPos.z - maxPosDisance;
						wantedPos.z = maxPosDisance;
				}
				height = height + add > 0.5f ? 0.5f : height + add;	
				wantedPos.y += height;
				return wantedPos;
		}

}
