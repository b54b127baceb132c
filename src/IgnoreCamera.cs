/*
 * Every half second hides scene objects that stand close in front of the camera, by disabling
 * their renderer and collider, and shows again the ones it hid the round before. Three short
 * raycasts from the camera find these objects. The hits are kept in hiddenObjects between rounds
 * so that the next round, and OnDestroy, can restore them. Nothing is hidden in decor mode, and
 * objects with a PreCalculateItem are never hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using logger;
using manager;

public class IgnoreCamera : MonoBehaviour
{
		public Shader shaderDifuse;
		public Shader shaderTransparent;
		public float targetAlpha;
		public float time;
		/// <summary>
		/// Objects hidden in the last round; every round restores them and clears the list before
		/// casting again.
		/// </summary>
		public List<GameObject> hiddenObjects = new List<GameObject> ();
		public bool cameraMoved = true;
		private readonly string ROOM_OBSTACLE_TAG = "roomobstacle";

		private float TIME = 0.5f;
		private float timer = 0f;

		// Use this for initialization
		void Start ()
		{	

		}

		/// <summary>
		/// Restores first, so this round's rays can hit objects whose colliders the last round
		/// disabled; an object still in the way is simply hidden again.
		/// </summary>
		public void SetObjectTransparency ()
		{
				if (hiddenObjects.Count > 0) {
						try {
								foreach (GameObject obj in hiddenObjects) {
										if (obj != null && obj.GetComponent<Renderer> () != null) {
												obj.GetComponent<Renderer> ().enabled = true;
												// Expects a Collider beside every Renderer; a
												// missing one throws, but the finally block still
												// empties the list.
												obj.GetComponent<Collider> ().enabled = true;
										}
								}
						} finally {
								hiddenObjects.Clear ();
						}
				}

				if (CheckObject ()) {
						foreach (GameObject obj in hiddenObjects) {
								if (obj != null && obj.GetComponent<Renderer> () != null) {		
										obj.GetComponent<Renderer> ().enabled = false;	
										obj.GetComponent<Collider> ().enabled = false;
								}
						}
				}
		}

		private bool CheckObject ()
		{
				bool result = false;
				// Aims 40 degrees right of the camera's yaw at a ground point 10 units out. With a
				// yaw of 90 the angle is 130, so the target is at x + 7.66, z - 6.43 and y 0.
				float angleRad = (transform.rotation.eulerAngles.y + 40) * Mathf.Deg2Rad;
				float x = transform.position.x + Mathf.Sin (angleRad) * 10;
				float y = 0;
				float z = transform.position.z + Mathf.Cos (angleRad) * 10;	
				Vector3 target = new Vector3 (x, y, z);

				RaycastHit hit;
				// Every layer except layer 23.
				int mask = ~(1 << 23);
				// Only hits within 3 units of the camera count.
				float distance = 3f;
				if (Physics.Raycast (transform.position, target - transform.position, out hit, distance, mask) && !GameModeManager.instance.IsDecorMode ()
				   && hit.collider.GetComponent<PreCalculateItem> () == null) {
						hiddenObjects.Add (hit.collider.gameObject);
						result = true;
				}
		
				// The same ray, 40 degrees to the left.
				angleRad = (transform.rotation.eulerAngles.y - 40) * Mathf.Deg2Rad;
				x = transform.position.x + Mathf.Sin (angleRad) * 10;
				y = 0;
				z = transform.position.z + Mathf.Cos (angleRad) * 10;	
				target = new Vector3 (x, y, z);
		
				if (Physics.Raycast (transform.position, target - transform.position, out hit, distance, mask) && !GameModeManager.instance.IsDecorMode ()
				   && hit.collider.GetComponent<PreCalculateItem> () == null) {
						hiddenObjects.Add (hit.collider.gameObject);
						result = true;
				}

				// A third ray, 1 unit long, toward the world origin; here only hits that have a
				// Renderer count.
				distance = 1f;
				if (Physics.Raycast (transform.position, Vector3.zero - transform.position, out hit, distance, mask) && !GameModeManager.instance.IsDecorMode ()
				    && hit.collider.gameObject.GetComponent<Renderer> () != null && hit.collider.GetComponent<PreCalculateItem> () == null) {
						hiddenObjects.Add (hit.collider.gameObject);
						result = true;
				}
				return result;
		}

		// Update is called once per frame
		void Update ()
		{
				// A round runs once more than TIME (0.5 s) has built up, and then the timer
				// restarts at zero.
				timer += Time.deltaTime;
				if (timer > TIME) {
						SetObjectTransparency ();
						timer = 0;
				}
		}

		private void FadeUp (GameObject f)
		{
				iTween.FadeTo (f, iTween.Hash ("alpha", 1, "time", time, "oncomplete", "SetDifuseShading", "oncompletetarget", this.gameObject, "oncompleteparams", f));
		}

		private void FadeDown (GameObject f)
		{
				iTween.FadeTo (f, iTween.Hash ("alpha", targetAlpha, "time", time));
		}

		private void SetDifuseShading (GameObject f)
		{
				for (var i = 0; i < f.GetComponent<Renderer>().materials.Length; i++) {
						if (f.GetComponent<Renderer> ().materials [i].color.a == 1) {
								f.GetComponent<Renderer> ().materials [i].shader = shaderDifuse;
						}
				}
		}

		/// <summary>
		/// Gives back the renderers and colliders of the last round, so no object stays invisible
		/// once this component is gone.
		/// </summary>
		void OnDestroy ()
		{
				foreach (GameObject obj in hiddenObjects) {
						if (obj != null && obj.GetComponent<Renderer> () != null) {
								obj.GetComponent<Renderer> ().enabled = true;
								obj.GetComponent<Collider> ().enabled = true;
						}
				}
		}	
}
