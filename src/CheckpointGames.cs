/*
 * Runs a checkpoint mini-game whose steps must be finished in list order. In shower mode, each of
 * three buttons starts its step only when its CheckPointItem index equals currontActionIndex, and
 * then hides the shower container. CheckAction adds progress for the current point by its type.
 * When the total reaches typeCount, it shows the container again, advances to the next step and
 * removes the tool. After the last point it loads GameScene and destroys the shared mini-game dog.
 * The tool prefab and a particle effect are placed at the last raycast hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointGames : MonoBehaviour {

	#region define_variable
	[System.Serializable]
	public class PointData
	{

		/// Time.
		public static readonly string TYPE_TIME = "time";
		/// Count.
		public static readonly string TYPE_COUNT = "count";
		/// Distance.
		public static readonly string TYPE_DISTANCE = "distance";
		
		/// <summary>
		/// Must match one of the TYPE_ constants for CheckAction to add any progress.
		/// </summary>
		public string type ;
		public string name;
		public int id ;
		/// <summary>
		/// Progress needed to finish the point: summed deltaTime for time, calls for count, world
		/// units for distance.
		/// </summary>
		public int typeCount;

	}
	#endregion

	#region Shop_Variable

	/// Medical.
	public static readonly string MEDICAL = "medical";
	/// Shower.
	public static readonly string SHOWER = "shower";

	public GameObject dog;
	public string currontType;
	public List<PointData> points = new List<PointData>();
	/// <summary>
	/// Progress on the current point; reset to 0 only when that point finishes.
	/// </summary>
	private float typeCtn;
	public int currontActionIndex;
	public PointData currontPoint{get;set;}
	private GameObject container;
	private RaycastHit mouseHit;
	public Vector3 firstPos{ get; set;}
	public Vector3 firstPoint{ get; set;}
	private Ray mouseRay;	

	#region UI
	public UIButton cleanBtn;
	public UIButton washBtn;
	public UIButton dryBtn;
	public UIButton currontButton;
	private GameObject currontTool;
	private ParticleSystem currentCleanParticle;


	#endregion



	#endregion

	#region Function

	public void InitView ()
	{


		if (currontType.Equals (SHOWER)) {
			// GameObject.Find only returns active objects, so the shower container must be active
			// when Start runs.
			container = GameObject.Find (SHOWER);
			EventDelegate.Add(cleanBtn.onClick, delegate() {
				// Ignores presses of a button whose step is not next, which forces the steps into
				// list order.
				if(cleanBtn.GetComponent<CheckPointItem>().pointIndex == currontActionIndex){
					currontPoint = points[currontActionIndex];
					currontButton = cleanBtn;
					SetContainer(false);
				}
			});
			EventDelegate.Add(washBtn.onClick, delegate() {
				if(washBtn.GetComponent<CheckPointItem>().pointIndex == currontActionIndex){
					currontPoint = points[currontActionIndex];
					currontButton = washBtn;
					SetContainer(false);
				}
			});
			EventDelegate.Add(dryBtn.onClick, delegate() {
				if(dryBtn.GetComponent<CheckPointItem>().pointIndex == currontActionIndex){
					currontPoint = points[currontActionIndex];
					currontButton = dryBtn;
					SetContainer(false);
				}
			});
		} else if (currontType.Equals (MEDICAL)) {
			container = GameObject.Find (MEDICAL);
		}

	}

	public void SetContainer (bool flag)
	{
		if (currontType.Equals (SHOWER)) {
			container.SetActive (flag);
		} else if (currontType.Equals (MEDICAL)) {

		}

	}
	public void SetCurrontTool(){
		if (currontType.Equals (SHOWER)) {
			if(currontTool == null){
				// Loads the prefab at path shower/shower plus the step index, once per step, since
				// DestroyTool clears the reference.
				currontTool = Instantiate(Resources.Load(SHOWER+"/"+SHOWER+currontActionIndex)) as GameObject;

			}
		} else if (currontType.Equals (MEDICAL)) {
			
		}
		currontTool.transform.position = mouseHit.point;
		CreateParticles ();
	}

	public void CreateParticles(){

		if (currentCleanParticle == null) {
			GameObject gameNew = Resources.Load ("Prefabs/CleanParticleSystem") as GameObject;
			ParticleSystem original = gameNew.GetComponent<ParticleSystem> ();
			currentCleanParticle = (Instantiate (original.gameObject, mouseHit.point, original.transform.rotation) as GameObject).GetComponent<ParticleSystem> ();
		}else {
			// The instantiated effect has no parent, so its local position is the world hit point.
			currentCleanParticle.transform.localPosition =mouseHit.point;
			currentCleanParticle.Play();
		}
	}
	public void DestroyTool(){
		Destroy (currontTool);
		currontTool = null;
		if (currentCleanParticle != null) {
			currentCleanParticle.Stop ();
		}
		currentCleanParticle = null;
	}
	public void CheckAction(){

		if (currontPoint!=null) {
			if (currontPoint.type.Equals (PointData.TYPE_TIME)) {
				// Counts seconds only if CheckAction is called once per frame.
				typeCtn+=Time.deltaTime;
			}else if(currontPoint.type.Equals(PointData.TYPE_COUNT)){
				typeCtn+=1;
			}else if(currontPoint.type.Equals(PointData.TYPE_DISTANCE)){
				// Distance progress adds the change in the hit point's distance from the world
				// origin, with a ray of at most 5 units: moving from a hit 2.0 from the origin to
				// one 2.3 away adds 0.3, while moving sideways at the same radius adds nothing.
				mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(mouseRay,out mouseHit,5);
				typeCtn+=Mathf.Abs(mouseHit.point.magnitude-firstPoint.magnitude);
				this.firstPos = mouseHit.point;
				this.firstPoint = mouseHit.point;
			}



			if(typeCtn>=currontPoint.typeCount){

				SetContainer(true);
				currontActionIndex++;
				currontPoint=null;
				currontButton =null;
				typeCtn = 0;

				DestroyTool();

				// Reached only after the final point's count is met; returning skips
				// SetCurrontTool.
				if(currontActionIndex == points.Count){
					//countdown list length, back main scene
					
					Application.LoadLevel("GameScene");
					Destroy(MiniGamesManager.GetInstanse().miniGameDog);
					MiniGamesManager.GetInstanse().miniGameDog = null;
					return;
				}
			}
					// Runs after every call with a point set, so the tool follows the hit point;
					// after a finished step it creates the next step's tool.
					SetCurrontTool ();				
		}
	}
	
	#region Cycle

	/// Start this instance.
	void Start ()
	{
		InitView ();
		InitDog ();
	}
	public void InitDog(){

		// Requires MiniGamesManager to already hold the mini-game dog; it is placed, shrunk to 0.3
		// and turned 90 degrees about the vertical axis, and its CheckPointDog gets a reference to
		// this game.
		MiniGamesManager.GetInstanse ().miniGameDog.transform.position = new Vector3 (-0.0352f, -0.24f, 0.88f);
		MiniGamesManager.GetInstanse ().miniGameDog.transform.localScale = new Vector3 (0.3f, 0.3f, 0.3f);
		MiniGamesManager.GetInstanse ().miniGameDog.transform.localRotation = Quaternion.AngleAxis (90, Vector3.up);
		MiniGamesManager.GetInstanse ().miniGameDog.GetComponent<CheckPointDog> ().checkpointGames = this;


	}

	/// Update this instance.
	void Update ()
	{

	}
	#endregion
	#endregion
}
