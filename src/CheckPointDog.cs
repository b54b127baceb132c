/*
 * Forwards mouse input to its CheckpointGames, which must be assigned first. A press casts a ray
 * from the main camera, up to 5 units, and stores the hit point as firstPoint before calling
 * CheckAction. A drag runs CheckAction again, and a release destroys the tool.
 */
using UnityEngine;

public class CheckPointDog : MonoBehaviour
{
	public CheckpointGames checkpointGames{ get; set; }

	public bool mouseDown;
	private Ray mouseRay;
	public RaycastHit mouseHit;

	// Use this for initialization
	void Start ()
	{
		this.GetComponent<Animator>().Play("Stand");
	}


	// Update is called once per frame
	void Update ()
	{

	}

	public bool MouseDown ()
	{
		mouseDown = true;
		mouseRay = Camera.main.ScreenPointToRay (Input.mousePosition);
		Physics.Raycast (mouseRay, out mouseHit, 5);
		checkpointGames.firstPoint = mouseHit.point;
		checkpointGames.CheckAction ();
		return true;
	}

	public bool MouseDrag ()
	{
		checkpointGames.CheckAction ();
		return true;
	}

	public bool MouseUp ()
	{
		mouseDown = false;
		checkpointGames.DestroyTool ();
		return true;
	}

	public void AnimationCompleteEvent ()
	{
		this.GetComponent<Animator> ().Play ("Stand");
	}

}
