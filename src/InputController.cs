using UnityEngine;

/// <summary>
/// The game scene's input guard, on the main camera's object beside GameScene: it holds the UI
/// camera, the scene's dialogs and the tutorial flag, and answers whether a touch may reach the
/// room (pets and items).
/// </summary>
public class InputController : MonoBehaviour
{
	/// <summary>
	/// Sent with a long touch; a receiver sets ForwardToDescedants to pass the touch on to its
	/// children.
	/// </summary>
	public class InputData
	{
		public bool ForwardToDescedants;
	}

	public static InputController instance;

	/// <summary>
	/// Set when the application is paused and kept over a restart; DataLoader clears it when it
	/// next loads a cage.
	/// </summary>
	public static bool gamePaused;

	public Camera uiCamera;

	public bool isTutorialMode;

	/// <summary>
	/// Every dialog under the UI camera's root, hidden ones included, gathered at Start.
	/// </summary>
	public Dialog[] dialogList = new Dialog[0];

	// Turned off while a loading screen covers the screen.
	private bool uiTouchesEnabled = true;

	// The object a press on the room landed on; it gets the drag and the release.
	private GameObject touchedObject;

	public static InputController GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (uiCamera != null)
		{
			dialogList = uiCamera.transform.root.GetComponentsInChildren<Dialog>(true);
		}
	}

	/// <summary>
	/// Hands a touch on the room to the object under it: MouseDown on the press, MouseDrag while
	/// held, MouseUp on release. A touch on no object drags the camera.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0) && AllowWorldTouch())
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				touchedObject = hit.collider.gameObject;
				touchedObject.SendMessage("MouseDown", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (touchedObject != null && Input.GetMouseButton(0))
		{
			if (AllowWorldTouch(true))
			{
				touchedObject.SendMessage("MouseDrag", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (touchedObject != null && Input.GetMouseButtonUp(0))
		{
			touchedObject.SendMessage("MouseUp", SendMessageOptions.DontRequireReceiver);
			touchedObject = null;
		}
		if (touchedObject == null && Input.GetMouseButton(0) && AllowWorldTouch())
		{
			GameScene.instance.DragCamera();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			gamePaused = true;
		}
	}

	/// <summary>
	/// The first open dialog in dialogList, or null when none is open.
	/// </summary>
	public Dialog GetOpenDialog()
	{
		for (int i = 0; i < dialogList.Length; i++)
		{
			if (dialogList[i] != null && dialogList[i].IsOpen)
			{
				return dialogList[i];
			}
		}
		return null;
	}

	public void EnableUITouches()
	{
		uiTouchesEnabled = true;
	}

	public void DisableUITouches()
	{
		uiTouchesEnabled = false;
	}

	/// <summary>
	/// False while a dialog is open. While a loading screen is up a new touch is refused, but a
	/// drag already under way may go on.
	/// </summary>
	public bool AllowWorldTouch(bool isDrag = false)
	{
		if (GetOpenDialog() != null)
		{
			return false;
		}
		return uiTouchesEnabled || isDrag;
	}
}
