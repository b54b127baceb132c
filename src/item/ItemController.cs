/*
 * Controls one placeable room object: it loads its placement from itemData, handles press, drag
 * and release, keeps the object from overlapping other objects, and writes the accepted transform
 * back to itemData. Dragging never moves the object directly. DragItem moves a hidden collider,
 * preCalculateItem, under the cursor. FixedUpdate then resolves a corrected position into a second
 * hidden collider, preCalculateWall, and copies its x and z onto the object. Trigger callbacks
 * gather blocking objects into triggeredItems and tint the object red. On release the object snaps
 * back to its previous position and rotation if that list is not empty; otherwise the new
 * placement is saved.
 */
using UnityEngine;
using System.Collections;
using manager;
using util;
using data;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

namespace item {
	public class ItemController : MonoBehaviour
	{
		public static readonly float LONG_TOUCH_DELTA = 3f;
	
		public bool isTouchStarted
		{
			get;
			set;
		}

		protected float maxX = 3.2f;
		protected float maxZ = 3.2f;
		protected float minZ = -3.2f;
		protected float minX = -3.2f;

		protected GameScene scene;

		public BoxCollider bc;
		protected MeshRenderer itemRenderer;
		protected SpriteRenderer sRenderer;

		GameObject shadowProjector;
		GameObject shadowReceiver;

		/// <summary>
		/// Tracks the object's current position, but FixedUpdate refreshes it only while
		/// triggeredItems is empty.
		/// </summary>
		protected Vector3 itemPosition = new Vector3 ();
		/// <summary>
		/// Last position recorded by FixedUpdate while nothing overlapped; SetOldPosition falls
		/// back to it when a placement is rejected.
		/// </summary>
		protected Vector3 itemOldPosition = Vector3.zero;

		/// <summary>
		/// Gap between the object and the point where the press ray meets the ground plane, added
		/// back while dragging so the object keeps its grip point instead of jumping under the
		/// cursor.
		/// </summary>
		protected Vector3 offset;
		protected Ray itemDragRay;
		protected RaycastHit itemDraghit;
		public float blockedRangeX {set;get;}
		public float blockedRangeZ {set;get;}
		public float blockedRange {set;get;}
		public float BLOCKED_RANGE_OFFSET {set;get;}
	
		/// <summary>
		/// Rotation to restore when a rotation causes an overlap; it is updated only while
		/// triggeredItems is empty.
		/// </summary>
		protected float oldRotateY = 0f;

		protected Color itemColor;
		public bool isPositionChanged;
		public ItemData itemData { get; set; }
		public int type { get; set; }
		public List<Util.MaterialData> rendererMaterials;
		/// <summary>
		/// Original material colors per renderer, captured in initItemSettings; materials that
		/// Util.CheckForSpecialShader flags are skipped.
		/// </summary>
		public Dictionary<Renderer, List<Util.MaterialData>> childRenderers = new Dictionary<Renderer, List<Util.MaterialData>>();
		public bool isFloorExit = false;
		public bool isWallExit = true;
		protected BoxCollider collisionWall;
		/// <summary>
		/// Copied into itemData.wallIndex by ConfirmItemBuy.
		/// </summary>
		protected int wallIndex = 0;

		public float longTouchTimer = 0f; 
		/// <summary>
		/// Starting heights for InitItemFirstPos: 0.04 for ordinary objects and 0.01 for
		/// under-items.
		/// </summary>
		private readonly float itemYoffset = .04f;
		private readonly float itemYoffsetUnderItem = .01f;

		protected IList<int> wallIndexsList = new List<int>();
		protected IList<BoxCollider> wallColliderList = new List<BoxCollider>(); 

		protected bool isLogSent = false;

		public BoxCollider floor;

		public bool isTransparent = false;
	

		protected float speedDelta = 0.1f;

		protected float maxSpeed	= Mathf.Infinity;

		private int itemState;
	
		protected Vector3 v;
        
		private int m_updateCount;
        private Transform m_target;
        private Vector3 m_lastTargetPosition;
        private Quaternion m_lastTargetRotation;

		/// <summary>
		/// Horizontal plane at y = 0, created in initItemSettings, that cursor rays are projected
		/// onto.
		/// </summary>
		protected Plane plane;

		protected static readonly string OBSTACLE_TAG = "roomobstacle";
		protected static readonly string FLOOR = "floor";
		protected static readonly string WALLS_TAG = "wall";

		protected static readonly string WALL1 = "wall1-collider";
		protected static readonly string WALL2 = "wall2-collider";
		protected static readonly string WALL3 = "wall3-collider";
		protected static readonly string WALL4 = "wall4-collider";

		/// <summary>
		/// Hidden colliders. preCalculateItem follows the cursor, and preCalculateWall holds the
		/// corrected position the object is moved to.
		/// </summary>
		protected PreCalculateItem preCalculateItem;
		protected PreCalculateItem preCalculateWall;

		protected bool isTouchOnItem = false;
		private bool longTouchDetected = false;
		private bool dragDetected = false;

		private float touchDuration = 0;
		private int touchCount = 0;
		private bool isTouch = false;

		/// <summary>
		/// Window, in seconds, used by CheckTouches for counting taps.
		/// </summary>
		private readonly float ONE_TOUCH_TIME = 0.5f;

		protected float dragDist = 0f;
		protected float dragTime = 0f;
		protected Vector2 prevMousePosition;
		protected Vector3 itemInitPosition;

		/// <summary>
		/// Interval, in seconds, at which CheckItemPosition tests for overlaps while the object is
		/// not pressed.
		/// </summary>
		private static float ITEM_CHECK_TIME = .3f;
		private float itemCheckTime = 0f;
		/// <summary>
		/// Other objects the object currently overlaps in a disallowed way. A non-empty list marks
		/// the placement invalid and drives the revert in MouseUp, SetOldRotation and
		/// CheckItemPosition.
		/// </summary>
		public List<GameObject> triggeredItems = new List<GameObject> ();
		/// <summary>
		/// Four footprint corners at y = 0.1. initItemSettings must seed the list because
		/// CalculateABCD writes by index 0 to 3.
		/// </summary>
		public List<Vector3> abcd = new List<Vector3>();
		/// <summary>
		/// FixedUpdate clears these lists, calls preCalculateItem.GetContactPoint, and then reads
		/// precalcCenter[0], gizmo and contactPoint by matching index.
		/// </summary>
		public List<Vector3> precalcCenter = new List<Vector3>();
		public List<Vector3> gizmo = new List<Vector3>();

		public List<int> indices = new List<int>();
		public List<Vector3> contactPoint = new List<Vector3>();
		/// <summary>
		/// Set by SetOldRotation so that OnTriggerExit still handles exits caused by a reverting
		/// rotation outside decor mode.
		/// </summary>
		private bool isJustRotated = false;

		protected List<Vector3> pointtodraw = new List<Vector3>();
		protected List<Ray> raytodraw = new List<Ray>();
		protected List<Ray> rays = new List<Ray>();

		protected bool isMouseDown = false;
		protected float deltaPos = 0f;
	
		public Vector3 mousePosition;

		int index = 0;
        public GameObject other;
        public ItemController otherIC;
        public bool triggerEnter = false;
        public bool triggerthis = false;
        public Ray selfToOther;

		private GameObject debugCube1;
		private GameObject debugCube2;

        public void InitProjector()
		{
		}

		public virtual void Start ()
		{
		    
		}

		public virtual void SetItemState()
		{

		}

		/// <summary>
		/// Must run before Update, because CalculateABCD needs the four abcd entries added here. It
		/// also needs itemData to be set. The method binds the scene and floor collider, restores
		/// the saved transform, captures colors and builds the hidden colliders.
		/// </summary>
		public virtual void initItemSettings ()
		{
			isMouseDown = false;
			scene = GameScene.instance;

			// Wall items are clamped and raycast against a different floor collider than floor
			// items.
			string floorString = itemData.isWallItem ? "floor-collider-wall" : "floor-collider";
			floor = GameObject.Find (floorString).GetComponent<BoxCollider>();
			type = itemData.itemType;

			// The object's own collider never collides with the wall floor collider, whichever
			// floor it uses.
			Physics.IgnoreCollision(GetComponent<Collider>(), GameObject.Find("floor-collider-wall").GetComponent<Collider>());

			// The saved transform from itemData is applied only when scene.setBgSize is false;
			// otherwise the current transform is kept.
			if (!scene.setBgSize) {
				transform.position = new Vector3 (itemData.x, itemData.y, itemData.z);
				transform.rotation = Quaternion.Euler (0f, itemData.rotateY, 0f);
			}
			itemPosition = transform.position;
			itemInitPosition = itemPosition;
			itemRenderer = this.gameObject.GetComponent<MeshRenderer> ();

			// Falls back to the first child MeshRenderer when the root has none.
			if (itemRenderer == null) {
				MeshRenderer[] meshes = this.gameObject.GetComponentsInChildren<MeshRenderer> ();
				if (meshes != null && meshes.Length > 0) {
					itemRenderer = meshes [0];
				}
			}

			bc = this.gameObject.GetComponent<BoxCollider>();

			// These corner values are placeholders: CalculateABCD overwrites all four on every
			// Update.
			abcd.Add (new Vector3 (transform.position.x + bc.size.x / 2f, transform.position.y - bc.size.y/2f, transform.position.z + bc.size.z / 2f));
			abcd.Add (new Vector3 (transform.position.x + bc.size.x / 2f, transform.position.y - bc.size.y/2f, transform.position.z - bc.size.z / 2f));
			abcd.Add (new Vector3 (transform.position.x - bc.size.x / 2f, transform.position.y - bc.size.y/2f, transform.position.z + bc.size.z / 2f));
			abcd.Add (new Vector3 (transform.position.x - bc.size.x / 2f, transform.position.y - bc.size.y/2f, transform.position.z - bc.size.z / 2f));
		
			// Zero carving delays let the NavMesh obstacles re-carve as soon as the object moves,
			// on the root and on every child.
			NavMeshObstacle mesh = this.gameObject.GetComponent<NavMeshObstacle>();
			if (mesh != null)
			{
				mesh.carvingTimeToStationary = 0;
				mesh.carvingMoveThreshold = 0;
			}
			NavMeshObstacle[] meshes2 = this.gameObject.GetComponentsInChildren<NavMeshObstacle>();
			for (int i = 0; i < meshes2.Length; i++)
			{
				meshes2[i].carvingTimeToStationary = 0;
				meshes2[i].carvingMoveThreshold = 0;
			}

			// A trigger collider reports overlaps through OnTriggerStay and OnTriggerExit instead
			// of pushing other bodies.
			bc.isTrigger = true;


			// A new list is built per renderer, so after the loop the rendererMaterials field
			// holds the last renderer's list.
			Renderer[] ends = this.gameObject.GetComponentsInChildren<Renderer>();
			Renderer child;
			for (int i = 0; i < ends.Length; i++)
			{
				rendererMaterials = new List<Util.MaterialData>();
				child = ends [i];
				for (int j = 0; j < child.materials.Length; j++)
				{
					if (Util.CheckForSpecialShader(child, j))
						continue;
					
					rendererMaterials.Add(new Util.MaterialData(child.materials[j].color));
				}
				childRenderers.Add(child, rendererMaterials);
			}

			plane = new Plane(Vector3.up, Vector3.zero);

			// A kinematic, gravity-free Rigidbody lets the trigger callbacks fire without physics
			// moving the object.
			Rigidbody rg = this.gameObject.AddComponent<Rigidbody> ();
			rg.useGravity = false;
			rg.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			rg.isKinematic = true;

			Util.SetTransparency (false, gameObject, 0.6f, false);

			oldRotateY = transform.rotation.eulerAngles.y;
		
			InitPrecalculateItems ();
		}
			

		/// <summary>
		/// Rebuilds both hidden colliders, destroying any left over with the same name. Each copies
		/// the object's box size, center, position, rotation and scale. Neither collides with the
		/// object, and they do not collide with each other. The objects are created unparented,
		/// which is why OnDestroy removes them explicitly.
		/// </summary>
		protected virtual void InitPrecalculateItems()
		{
			if (GameObject.Find ("preCalculate" + this.name) != null) {
				GameObject.Destroy (GameObject.Find ("preCalculate" + this.name));
			}

			// Named from this object's name, so two objects with the same name would replace each
			// other's hidden colliders.
			GameObject g = new GameObject ("preCalculate" + this.name, new System.Type[]{typeof(BoxCollider)});
			g.GetComponent<BoxCollider> ().size = bc.size;
			g.GetComponent<BoxCollider> ().center = bc.center;
			Physics.IgnoreCollision (g.GetComponent<BoxCollider> (), GetComponent<BoxCollider>());
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			preCalculateItem = g.AddComponent<PreCalculateItem>();

			preCalculateItem.type = PreCalculateItem.PrecalculateType.ITEM;
			preCalculateItem.itemController = this;

			if (GameObject.Find ("preCalculate" + this.name + "wall") != null) {
				GameObject.Destroy (GameObject.Find ("preCalculate" + this.name + "wall"));
			}

			g = new GameObject ("preCalculate" + this.name + "wall", new System.Type[]{typeof(BoxCollider)});
			g.GetComponent<BoxCollider> ().size = bc.size;
			g.GetComponent<BoxCollider> ().center = bc.center;
			// The two hidden colliders ignore each other so that only other objects count as
			// overlaps for each of them.
			Physics.IgnoreCollision (preCalculateItem.GetComponent<BoxCollider> (), g.GetComponent<BoxCollider>());
			Physics.IgnoreCollision (g.GetComponent<BoxCollider> (), GetComponent<BoxCollider>());
			g.transform.position = transform.position;
			g.transform.rotation = transform.rotation;
			g.transform.localScale = transform.localScale;
			preCalculateWall = g.AddComponent<PreCalculateItem>();
			preCalculateWall.type = PreCalculateItem.PrecalculateType.WALL;
			preCalculateWall.itemController = this;
		}

		/// <summary>
		/// Turns the object to face the current wall. RotateItem adds to the current angle, so
		/// wallPosIndex 2 adds 180 degrees to whatever rotation the object already has; any value
		/// outside 0 to 3 leaves it unrotated.
		/// </summary>
		public virtual void SetFromShopItemRotateion()
		{
			if (scene.wallPosIndex == 0) {
				RotateItem (0);
			} else if (scene.wallPosIndex == 1) {
				RotateItem (90);
			} else if (scene.wallPosIndex == 2) {
				RotateItem (180);
			} else if (scene.wallPosIndex == 3) {
				RotateItem (270);
			}

			// Sets the new facing as the rotation to revert to.
			oldRotateY = transform.rotation.eulerAngles.y;
		}

		/// <summary>
		/// Puts a newly placed object at the room origin, slightly above the floor, and saves that
		/// as both its reset position and its stored position.
		/// </summary>
		public virtual void InitItemFirstPos()
		{
            // Under-items sit lower, at 0.01 instead of 0.04.
            if (itemData.itemTypeString.Equals(ItemData.UNDER_ITEM))
				this.transform.position = new Vector3(0, itemYoffsetUnderItem, 0);
			else
				this.transform.position = new Vector3(0, itemYoffset, 0);

            itemPosition = transform.position;

            itemInitPosition = itemPosition;

            itemData.x = transform.position.x;
            itemData.y = transform.position.y;
            itemData.z = transform.position.z;
		}

		public void setState()
		{
		}

		/// <summary>
		/// Runs each frame. CalculateABCD depends on bc and abcd, which initItemSettings sets up.
		/// </summary>
		public virtual void Update(){

            CheckTouches();
			CalculateABCD ();
		}




		/// <summary>
		/// Only while the object is not pressed: every 0.3 seconds of accumulated frame time, if
		/// any overlap remains, the object snaps back to itemInitPosition and is saved, and the
		/// method returns true. Pressing resets the timer, so a hold never triggers a snap.
		/// </summary>
		protected virtual bool CheckItemPosition()
		{
			if (!isMouseDown) {
				itemCheckTime += Time.deltaTime;

				// At 60 frames per second the check runs about every 18 frames.
				if (itemCheckTime >= ITEM_CHECK_TIME) {
					itemCheckTime = 0;
					if (triggeredItems.Count > 0) {
						transform.position = itemInitPosition;
						if(preCalculateItem != null)
						{
							preCalculateItem.transform.position = this.transform.position;
							preCalculateWall.transform.position = this.transform.position;
						}
						ConfirmItem ();
						return true;
					}
				}
		
			} else {
				itemCheckTime = 0;
			}
			return false;
		}

		/// <summary>
		/// Projects the top-face corners of the box collider into world space and flattens them to
		/// y = 0.1. For example, size (2,1,2), center zero, position (1,0,1), no rotation and unit
		/// scale give abcd[0]=(2,0.1,2), abcd[1]=(0,0.1,2), abcd[2]=(0,0.1,0) and
		/// abcd[3]=(2,0.1,0).
		/// </summary>
		public void CalculateABCD()
		{
			// The matrix is copied before the rotation is reset, so the corners still include the
			// object's real rotation and scale.
			Matrix4x4 local = transform.localToWorldMatrix;
			Quaternion originalRot = transform.rotation;
			transform.rotation = Quaternion.identity;
			Vector3 hExtents = bc.size / 2f;
			abcd[0] = local.MultiplyPoint3x4(hExtents + bc.center);
			abcd[1] = local.MultiplyPoint3x4(new Vector3(-hExtents.x, hExtents.y, hExtents.z) + bc.center);
			abcd[3] = local.MultiplyPoint3x4(new Vector3(hExtents.x, hExtents.y, -hExtents.z) + bc.center);
			abcd[2] = local.MultiplyPoint3x4(new Vector3(-hExtents.x, hExtents.y, -hExtents.z) + bc.center);
			abcd[0] = new Vector3(abcd[0].x, 0.1f, abcd[0].z);
			abcd[1] = new Vector3(abcd[1].x, 0.1f, abcd[1].z);
			abcd[2] = new Vector3(abcd[2].x, 0.1f, abcd[2].z);
			abcd[3] = new Vector3(abcd[3].x, 0.1f, abcd[3].z);
			transform.rotation = originalRot;
		}

		public virtual void Interact()
		{
			if (itemData.canOnOff) {
				isPositionChanged = true;
                ChangeState();
			}
		}

		public virtual void ChangeState()
		{
			
			if(itemData.canOnOff)
			{
				if(!itemData.onOff)
				{
					itemData.onOff = true;
				}else{
					itemData.onOff = false;
				}

			}
		}

		/// <summary>
		/// Tests the point in x and z only, against the axis-aligned rectangle around the four
		/// corners, widened by 0.1 on each side. With corner x values from 0 to 2, a point at x =
		/// 2.05 passes because 2.05 - 0.1 &lt;= 2. For a rotated object this rectangle is larger
		/// than the true footprint.
		/// </summary>
		public bool ContainsPoint(Vector3 point)
		{
			if (point.x + .1f >= Mathf.Min(abcd[0].x, abcd[1].x, abcd[2].x, abcd[3].x)) 
			{
				if (point.x - .1f <= Mathf.Max(abcd[0].x, abcd[1].x, abcd[2].x, abcd[3].x))
				{
					if (point.z + .1f >= Mathf.Min(abcd[0].z, abcd[1].z, abcd[2].z, abcd[3].z))
					{
						if(point.z - .1f <= Mathf.Max(abcd[0].z, abcd[1].z, abcd[2].z, abcd[3].z))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.GetComponent<PreCalculateItem> () != null)
				return;

			if(GameModeManager.instance.IsDecorMode() && !this.Equals(scene.itemPropertiesDialogScript.itemController) && this.Equals(scene.itemConfirmDialogScript.itemController))
			{

			}
		}

		/// <summary>
		/// Acts only in decor mode, and only for the object currently shown in the properties or
		/// confirm dialog. It ignores the hidden colliders. Blocking rules: dirt blocks ordinary
		/// objects; any object that is not an under-item blocks ordinary objects; an under-item is
		/// blocked only by another under-item. A blocked object is added to triggeredItems once,
		/// tinted red and moved to the "decors" layer.
		/// </summary>
		void OnTriggerStay(Collider other)
		{
			if (other.GetComponent<PreCalculateItem> () != null)
				return;

			if (GameModeManager.instance.IsDecorMode()) {
			    ItemController itemController = other.gameObject.GetComponent<ItemController>();
				if (this.Equals (scene.itemPropertiesDialogScript.itemController) || this.Equals (scene.itemConfirmDialogScript.itemController)) {
					// Other objects are made see-through while the held object overlaps them,
					// except dirt, under-items, or when the held object is itself an under-item.
					if(other.GetComponent<DirtItem>() == null && !itemData.itemTypeString.Equals(ItemData.UNDER_ITEM))
					{
						if(other.GetComponent<ItemController>() == null || !(other.GetComponent<ItemController>().itemData.itemTypeString.Equals(ItemData.UNDER_ITEM)))
						{
							Util.SetTransparency(true, other.gameObject, 0.6f, false);
						}
					}

					// An under-item touching dirt is not blocked; only its layer changes.
					if (other.gameObject.GetComponent<DirtItem> () != null) {
						if (!itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
							if (!triggeredItems.Contains (other.gameObject))
								triggeredItems.Add (other.gameObject);
							Util.TintMaterial (Color.red, gameObject);
							gameObject.layer = LayerMask.NameToLayer ("decors");
						} else {
							gameObject.layer = LayerMask.NameToLayer ("decors");
						}
					} else {
						if (other.gameObject.GetComponent<ItemController> () == null || !other.gameObject.GetComponent<ItemController> ().itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
							if (!itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
								if (!triggeredItems.Contains (other.gameObject))
									triggeredItems.Add (other.gameObject);
								Util.TintMaterial (Color.red, gameObject);
								gameObject.layer = LayerMask.NameToLayer ("decors");
							}
						}

						// Under-items may not overlap each other.
						if (other.gameObject.GetComponent<ItemController> () != null && other.gameObject.GetComponent<ItemController> ().itemData.itemTypeString.Equals (ItemData.UNDER_ITEM) && itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
							if (!triggeredItems.Contains (other.gameObject))
								triggeredItems.Add (other.gameObject);
							Util.TintMaterial (Color.red, gameObject);
							gameObject.layer = LayerMask.NameToLayer ("decors");
						}
					}


				}
			}
		}
			
		/// <summary>
		/// Undoes what OnTriggerStay did for the object that left: removes it from triggeredItems,
		/// restores its opacity, and re-tints this object green while a dialog is open or normal
		/// otherwise. isJustRotated lets this also run outside decor mode after a reverting
		/// rotation.
		/// </summary>
		void OnTriggerExit(Collider other)
		{
			if (other.GetComponent<PreCalculateItem> () != null)
				return;

			
			if (GameModeManager.instance.IsDecorMode() || isJustRotated) {
				if (this.Equals (scene.itemPropertiesDialogScript.itemController) || this.Equals (scene.itemConfirmDialogScript.itemController) || isJustRotated) {
					if (triggeredItems.Contains (other.gameObject))
						triggeredItems.Remove (other.gameObject);
					if (!itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
						if (other.GetComponent<DirtItem> () != null || other.GetComponent<ItemController> () == null || !other.GetComponent<ItemController> ().itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {


							// Dirt was never made see-through, so only non-dirt objects get their
							// opacity restored. Leaving an obstacle-tagged object also clears
							// isJustRotated.
							if (other.GetComponent<DirtItem> () == null) {
								if (other.tag.Equals (OBSTACLE_TAG))
									isJustRotated = false;

								Util.SetTransparency (false, other.gameObject, 0.6f, false);
							}
							isWallExit = true;

							if (scene.itemPropertiesDialogScript.IsOpen || scene.itemConfirmDialogScript.IsOpen) {
								SetItemFreeState ();
							} else {
								SetItemNormalState ();
							}
						} 

					}
					// An under-item leaving another under-item only regains the green tint, and
					// only while a dialog is open.
					if (itemData.itemTypeString.Equals (ItemData.UNDER_ITEM) && other.GetComponent<DirtItem> () == null && other.GetComponent<ItemController> () != null && other.GetComponent<ItemController> ().itemData.itemTypeString.Equals (ItemData.UNDER_ITEM)) {
						if (scene.itemPropertiesDialogScript.IsOpen || scene.itemConfirmDialogScript.IsOpen) {
							SetItemFreeState ();
						}
					}
				}

				// Runs for any exit in decor mode, or after a reverting rotation.
				if(isTransparent)
				{
					Util.SetTransparency (false, gameObject, 0.6f, false);
					gameObject.layer = LayerMask.NameToLayer ("decors");
				}
			}
		}

		/// <summary>
		/// Turns the object by rotateY degrees relative to its current heading. It keeps both
		/// hidden colliders aligned and stores the new angle.
		/// </summary>
		public void RotateItem(float rotateY)
		{
			// The pre-turn angle is kept only from an overlap-free state, so SetOldRotation always
			// returns to a valid heading.
			if(triggeredItems.Count == 0)
				oldRotateY = transform.rotation.eulerAngles.y;
	
			transform.Rotate (0,rotateY,0);
			preCalculateItem.transform.rotation = transform.rotation;
			preCalculateWall.transform.rotation = transform.rotation;
			itemData.rotateY =transform.rotation.eulerAngles.y;

			isPositionChanged = true;


			// Outside a press, the drag offset is recomputed so that the next drag starts from the
			// rotated object.
			if (!isTouchStarted)
				InitMouseDown ();
		}

		/// <summary>
		/// If itemOldPosition equals the current position (Unity's approximate Vector3 equality),
		/// there is no earlier valid spot, so the object goes back to itemInitPosition instead.
		/// Either way the hidden colliders follow and the result is saved.
		/// </summary>
		public virtual void SetOldPosition()
		{
			if(itemOldPosition == transform.position)
				transform.position = itemInitPosition;
			else	
				transform.position = itemOldPosition;

			preCalculateItem.transform.position = transform.position;	
			preCalculateWall.transform.position = transform.position;

			ConfirmItem();
		}

		/// <summary>
		/// Does nothing unless an overlap exists. Wall items get only their angle restored and
		/// saved. Their hidden colliders are not re-aligned and their tint is not updated.
		/// </summary>
		public virtual void SetOldRotation()
		{
			if (triggeredItems.Count > 0) {
				// Lets OnTriggerExit handle the exits this rotation causes even outside decor
				// mode.
				isJustRotated = true;
				itemData.rotateY = oldRotateY;
				transform.rotation = Quaternion.Euler (0f, itemData.rotateY, 0f);

				if (!itemData.isWallItem)
				{
					preCalculateItem.transform.rotation = transform.rotation;
					preCalculateWall.transform.rotation = transform.rotation;
					if (scene.itemPropertiesDialogScript.IsOpen || scene.itemConfirmDialogScript.IsOpen)
						SetItemFreeState ();
					else
						SetItemNormalState ();


				}
				ConfirmItem ();
			}
		}

		/// <summary>
		/// Resets the exit flags and recomputes the drag offset from where the cursor ray meets the
		/// y = 0 plane.
		/// </summary>
		public virtual void InitMouseDown()
		{
			isFloorExit = false;
			isWallExit = true;
			itemDragRay = Camera.main.ScreenPointToRay (Input.mousePosition);

			float distance = 0f;
			plane.Raycast (itemDragRay, out distance);
			offset = transform.position - itemDragRay.GetPoint (distance);

		}

		private bool IsValidPosition(Vector3 point)
		{
			bool result = true;

			return result;
		}

		private void PutItemOnValidPosition(int index)
		{
		}

		/// <summary>
		/// Returns false, doing nothing, when world touches are blocked, or when the object is
		/// confirmed and the confirm dialog is open. Otherwise it acts on the current mode and
		/// resets all drag tracking for the new press.
		/// </summary>
		private bool MouseDown()
		{
			if (!InputController.GetInstance ().AllowWorldTouch()){
				return false;
            }
			
			if (itemData.isConfirmed && scene.itemConfirmDialogScript.IsOpen){
				return false;
            }


			// In interaction mode a press only toggles the object's state and starts no drag.
			if (GameModeManager.instance.IsInteractionMode()) {
				Interact ();
			} 
			else if (GameModeManager.instance.IsDecorMode()){			
				InitMouseDown ();

				if(triggeredItems.Count > 0)
				{
					SetOldRotation();
				}

				// Obstacles are moved to the "rooms" layer for the drag; MouseUp moves them back
				// to "Ignore Raycast".
				scene.SetObstaclesLayerByTag("rooms", OBSTACLE_TAG);

				isTouchStarted = true;

				// The properties dialog opens, with a pick sound, only for confirmed objects that
				// are not chests and not in friend view.
				if (!itemData.itemTypeString.Equals("chest") && itemData.isConfirmed && Global.currentViewMode != Global.ViewMode.viewModeFriend)
				{
					SoundManager.getInstance().playSound(SoundManager.getInstance().GetRandomSoundNameByKey(SoundManager.PICK_ITEMS), scene.clickSoundSource, false);
					scene.itemPropertiesDialogScript.Show (this);
				}
			

			}

			// Saves the position at press time; CheckItemPosition and SetOldPosition fall back to
			// it.
			itemInitPosition = transform.position;

			isTouchOnItem = true;
			dragDetected = false;
			longTouchDetected = false;
			dragDist = 0;
			dragTime = 0;
			prevMousePosition = Input.mousePosition;


			longTouchTimer = 0;

			isMouseDown = true;
			return true;
		
		}

		/// <summary>
		/// Decides between a drag and a long touch for a press that started on the object, then
		/// forwards drags to DragItem in decor mode. It returns false under the same gates as
		/// MouseDown.
		/// </summary>
		protected bool MouseDrag()
		{
			if (!InputController.GetInstance ().AllowWorldTouch())
				return false;

			if (itemData.isConfirmed && scene.itemConfirmDialogScript.IsOpen)
				return false;
			
			if (isTouchOnItem) {
				dragTime += Time.deltaTime;
				dragDist += Mathf.Abs (Vector2.Distance (Input.mousePosition, prevMousePosition));
				prevMousePosition = Input.mousePosition;
				// Cursor movement is added in pixels, and the running total is then scaled by
				// PIXEL_TO_UNIT before the 0.03 threshold test.
				dragDist /= UtilConstants.PIXEL_TO_UNIT;
				if (dragDist > 0.03) {
					dragDetected = true;
					touchDuration = 0;
					touchCount = 0;
					isTouch = false;
				} else if (dragTime > .5f) {
					longTouchDetected = true;

					touchDuration = 0;
					touchCount = 0;
					isTouch = false;
					isTouchOnItem = false;

					// A long touch in normal view and interaction mode, outside the tutorial,
					// switches to decor mode and restarts the press through MouseUp and MouseDown,
					// so the object can be dragged without lifting the finger.
					if (Global.currentViewMode == Global.ViewMode.viewModeNormal && GameModeManager.instance.IsInteractionMode () && !InputController.instance.isTutorialMode) {
						GameModeManager.instance.SetDecorMode ();
						MouseUp ();
						MouseDown ();
					}


				}
	
			}

			if (GameModeManager.instance.IsDecorMode () && isTouchStarted && dragDetected) {
				DragItem ();
			}

			return true;

		}



		/// <summary>
		/// Moves only preCalculateItem to the cursor point plus offset on the y = 0 plane;
		/// FixedUpdate moves the object itself. The point is clamped 0.1 inside the floor's
		/// half-size. With a floor 6.4 wide, x = 4 becomes 3.1.
		/// </summary>
		protected virtual void DragItem()
		{
			// The open dialog is made ignore raycasts during the drag; MouseUp returns it to the
			// "UI" layer.
			if (SemiDialog.GetCurDialog () != null)
				scene.SetLayerRecursively (SemiDialog.GetCurDialog ().gameObject, "Ignore Raycast");
			
			itemDragRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			float distance = 0f;
			
			// If the ray misses the plane, nothing moves this frame.
			bool hitted = plane.Raycast(itemDragRay, out distance);

			if(hitted)
			{
				mousePosition = itemDragRay.GetPoint(distance) + offset;

				Vector3 FLOOR_SIZE = new Vector3(floor.size.x, 0, floor.size.z);

				if (mousePosition.x > FLOOR_SIZE.x / 2)
					mousePosition.x = FLOOR_SIZE.x / 2 - 0.1f;

				if (mousePosition.z > FLOOR_SIZE.z / 2)
					mousePosition.z = FLOOR_SIZE.z / 2 - 0.1f;

				if (mousePosition.x < -FLOOR_SIZE.x / 2)
					mousePosition.x = -FLOOR_SIZE.x / 2 + 0.1f;

				if (mousePosition.z < -FLOOR_SIZE.z / 2)
					mousePosition.z = -FLOOR_SIZE.z / 2 + 0.1f;

				// FixedUpdate places the object at this previous spot when the hidden collider
				// overlaps nothing, so the object trails the cursor by one drag step.
				preCalculateItem.lastPosition = preCalculateItem.transform.position;

				preCalculateItem.transform.position = mousePosition;	

				CalculateABCD();

			}
		}
			
		/// <summary>
		/// Ends a press. In decor mode it either rejects the placement, restoring position and
		/// rotation, or accepts it, saving the transform and making it the new reset position. It
		/// returns false if no drag was started, or if the object is confirmed while the confirm
		/// dialog is open.
		/// </summary>
		private bool MouseUp()
		{
			// Cleared before the early returns so that FixedUpdate and CheckItemPosition always
			// see the release.
			isMouseDown = false;

			if (itemData.isConfirmed && scene.itemConfirmDialogScript.IsOpen)
				return false;
			if (!isTouchStarted)
				return false;

			isTouchStarted = false;
			scene.dragCamera = false;

			if (GameModeManager.instance.IsDecorMode ()) {

				// Obstacles go back to "Ignore Raycast", undoing the layer change in MouseDown.
				scene.SetObstaclesLayerByTag ("Ignore Raycast", OBSTACLE_TAG);
				if (SemiDialog.GetCurDialog () != null)
					scene.SetLayerRecursively (SemiDialog.GetCurDialog ().gameObject, "UI");

				// SetOldPosition and SetOldRotation both save the restored transform to itemData.
				if(triggeredItems.Count > 0)
				{
					SetOldPosition();
					SetOldRotation();
					if (scene.itemPropertiesDialogScript.IsOpen || scene.itemConfirmDialogScript.IsOpen) {
						SetItemFreeState ();
					} else {
						SetItemNormalState ();
					}

				}
				else
				{
					// Only preCalculateItem is moved here; preCalculateWall is set on the next
					// FixedUpdate from preCalculateItem.lastPosition.
					SetItemFreeState ();

					itemData.x = transform.position.x;
					itemData.y = transform.position.y;
					itemData.z = transform.position.z;
					itemData.rotateY = transform.rotation.eulerAngles.y;

					isPositionChanged = true;

					if(preCalculateItem != null)
						preCalculateItem.transform.position = transform.position;

					itemInitPosition = transform.position;
				}

				return true;
			} else {
				isTouchOnItem = false;
				dragDetected = false;
				longTouchDetected = false;
				return false;
			}
			
		}

		/// <summary>
		/// Saves position and rotation to itemData, without touching wallIndex or the reset
		/// position.
		/// </summary>
		protected void ConfirmItem()
		{		
			itemData.x = transform.position.x;
			itemData.y = transform.position.y;
			itemData.z = transform.position.z;
			itemData.rotateY = transform.rotation.eulerAngles.y;
		}

		/// <summary>
		/// Final save after a purchase. It also stores wallIndex, makes the current spot the reset
		/// position and realigns both hidden colliders. In the tutorial it returns the game to
		/// interaction mode.
		/// </summary>
		public void ConfirmItemBuy()
		{
			itemData.x = transform.position.x;
			itemData.y = transform.position.y;
			itemData.z = transform.position.z;
			itemInitPosition = transform.position;
			itemData.rotateY = transform.rotation.eulerAngles.y;
			itemData.wallIndex = this.wallIndex;

			if(preCalculateItem != null)
			{
				preCalculateItem.transform.position = transform.position;
				preCalculateItem.transform.rotation = transform.rotation;
				preCalculateWall.transform.position = transform.position;
				preCalculateWall.transform.rotation = transform.rotation;
			}

			if (InputController.instance.isTutorialMode)
			{
				GameModeManager.instance.SetInteractionMode();
			}
		}


		public void SetItemNormalState()
		{
			Util.SetTransparency(false, gameObject, 0.6f, false);
		}

		/// <summary>
		/// Resets every object's look through the scene first, so that only this object shows the
		/// green tint.
		/// </summary>
		public void SetItemFreeState()
		{
			scene.SetItemsNormaleState();
			Util.TintMaterial(Color.green, gameObject);
		}

		/// <summary>
		/// Moves the object to the resolved position of preCalculateWall each physics step. It runs
		/// only while the object is pressed or is the object in the confirm dialog.
		/// </summary>
		protected virtual void FixedUpdate()
		{
			// Any other object skips the whole step, so its hidden colliders stay put.
			if (!isMouseDown && !this.Equals (scene.itemConfirmDialogScript.itemController))
				return;

			// Snapshots the current position and angle as the revert target while nothing
			// overlaps.
			if (triggeredItems.Count == 0) {
				itemOldPosition = gameObject.transform.position;
				if (itemData != null)
					oldRotateY = itemData.rotateY;
			}

			// The hidden colliders are rebuilt if something destroyed them.
			if (preCalculateItem == null) {
				InitPrecalculateItems ();
			}
			// When the cursor collider overlaps something, the wall collider is pushed out. It
			// starts at gizmo[0]. Each contact point then pushes it toward precalcCenter[0] by the
			// contact distance plus 0.01. Finally any corner left outside the floor is pushed back
			// in by raycasts against the floor.
			if (preCalculateItem.triggerCount > 0)
			{
				gizmo.Clear ();
				contactPoint.Clear();
				precalcCenter.Clear ();
				indices.Clear();
				preCalculateItem.GetContactPoint();
				// If GetContactPoint produced no gizmo points, preCalculateWall stays where it was
				// this step.
				if (gizmo.Count > 0) {
					Vector3 temp = gizmo [0];
					temp.y = preCalculateWall.transform.position.y;
					preCalculateWall.transform.position = temp;
					// Step 0 measures from precalcCenter[0] and later steps from gizmo[i]. Every
					// push keeps the collider's height.
					if (contactPoint.Count > 0) {
						for (int i = 0; i < gizmo.Count; i++) {
							// Needs precalcCenter[0] and one contactPoint per gizmo entry.
							Vector3 tempGizmo = i == 0 ? precalcCenter [0] : gizmo [i];
							temp = preCalculateWall.transform.position +
								(precalcCenter [0] - contactPoint [i]).normalized * Mathf.Abs ((Vector3.Distance (tempGizmo, contactPoint [i]) + 0.01f));
							temp.y = preCalculateWall.transform.position.y;
							preCalculateWall.transform.position = temp;
						}
						preCalculateWall.CalculateABCD ();
						contactPoint.Clear ();
						gizmo.Clear ();
						int count = 0;
						// The floor rectangle is given infinite height so that only the x and z of
						// each corner decide whether it lies outside the floor.
						var bounds = new Bounds (floor.bounds.center, new Vector3 (floor.bounds.size.x, Mathf.Infinity, floor.bounds.size.z));
						raytodraw.Clear ();
						for (int i = 0; i < preCalculateWall.abcd.Count; i++) {
							if (!bounds.Contains (preCalculateWall.abcd [i])) {
								contactPoint.Add (preCalculateWall.abcd [i]);
								// The floor is moved onto layer 13 for these casts so the
								// single-layer mask hits only the floor; its old layer is restored
								// afterwards.
								int layerMask = 13;
								int oldLayer = floor.gameObject.layer;
								int mask = 1 << layerMask;
								floor.gameObject.layer = layerMask;
								RaycastHit hit2;
								// Four horizontal rays start at the corner at floor height. The
								// first that hits the floor pushes the collider toward the hit by
								// that distance plus 0.01. With the floor edge at x = 3.2 and a
								// corner at x = 3.5, the left ray hits after 0.3 and the collider
								// moves 0.31 toward -x.
								Vector3 origin = new Vector3 (preCalculateWall.abcd [i].x, floor.transform.position.y, preCalculateWall.abcd [i].z);
								count++;
								rays.Clear ();
								rays.Add (new Ray (origin, Vector3.forward));
								rays.Add (new Ray (origin, Vector3.left));
								rays.Add (new Ray (origin, Vector3.back));
								rays.Add (new Ray (origin, Vector3.right));

								foreach (Ray ray02 in rays) {
									if (Physics.Raycast (ray02, out hit2, Mathf.Infinity, mask)) {
										gizmo.Add (hit2.point);
										temp = preCalculateWall.transform.position +
											(hit2.point - preCalculateWall.abcd [i]).normalized * Mathf.Abs ((Vector3.Distance (hit2.point, preCalculateWall.abcd [i]) + 0.01f));
										temp.y = preCalculateWall.transform.position.y;
										preCalculateWall.transform.position = temp;
										break;
									}
								}
								floor.gameObject.layer = oldLayer;
							}
						}
						temp = preCalculateWall.transform.position;


					}
					// A final clamp to the floor half-size, with no margin, catches anything the
					// pushes left outside.
					Vector3 FLOOR_SIZE = new Vector3(floor.size.x, 0, floor.size.z);
					if (temp.x > FLOOR_SIZE.x / 2)
						temp.x = FLOOR_SIZE.x / 2;

					if (temp.z > FLOOR_SIZE.z / 2)
						temp.z = FLOOR_SIZE.z / 2;

					if (temp.x < -FLOOR_SIZE.x / 2)
						temp.x = -FLOOR_SIZE.x / 2;

					if (temp.z < -FLOOR_SIZE.z / 2)
						temp.z = -FLOOR_SIZE.z / 2;

					preCalculateWall.transform.position = temp;

				}


			} else {
				// With no overlap, the wall collider takes the cursor collider's previous position
				// at the object's height.
				Vector3 temp3 = preCalculateItem.lastPosition;
				temp3.y = transform.position.y;
				preCalculateWall.transform.position = temp3;
			}
			// Only x and z come from the resolved position; the object's own height never changes
			// here.
			Vector3 temp2 = preCalculateWall.transform.position;
			temp2.y = transform.position.y;
			transform.position = temp2;
			// itemPosition is updated only while the placement is valid.
			if (triggeredItems.Count == 0)
				itemPosition = gameObject.transform.position;


		}


		/// <summary>
		/// Tests in x and z only whether a world point lies inside a possibly rotated box collider,
		/// with 0.01 of slack per side. For a box of size x = 2, a local x of 1.005 is inside and
		/// 1.02 is outside.
		/// </summary>
		public static bool PointInOABB(Vector3 point, BoxCollider box) {
			// Converting into the box's local space and subtracting the center undoes its
			// position, rotation and scale, so the test can compare against plain half-sizes.
			point = box.transform.InverseTransformPoint(point) - box.center;

			float halfX = (box.size.x * 0.5f) + 0.01f;
			float halfZ = (box.size.z * 0.5f) + 0.01f;
			if (point.x <= halfX && point.x >= -halfX &&
				point.z <= halfZ && point.z >= -halfZ)
				return true;
			return false;
		}

		/// <summary>
		/// Draws one colored marker per entry, so pointtodraw must hold at least four points
		/// whenever it is not empty.
		/// </summary>
		void OnDrawGizmos()
		{
			if(pointtodraw.Count > 0)
			{


				Gizmos.color = Color.white;
				Gizmos.DrawCube(pointtodraw[0], new Vector3(.1f , .1f, .1f));
				Gizmos.color = Color.black;
				Gizmos.DrawCube(pointtodraw[1], new Vector3(.1f , .1f, .1f));
				Gizmos.color = Color.red;
				Gizmos.DrawCube(pointtodraw[2], new Vector3(.1f , .1f, .1f));
				Gizmos.color = Color.blue;
				Gizmos.DrawCube(pointtodraw[3], new Vector3(.1f , .1f, .1f));
			}
		}

		/// <summary>
		/// The hidden colliders are separate, unparented objects, so they are destroyed here
		/// together with this object.
		/// </summary>
		protected virtual void OnDestroy()
		{

			if(preCalculateItem != null)
				GameObject.Destroy(preCalculateItem.gameObject);
			if(preCalculateWall != null)
				GameObject.Destroy(preCalculateWall.gameObject);
		}

        /// <summary>
        /// Counts down a tap window of half a second while a touch is pending off the object. The
        /// pending state clears when two taps are counted or when the window runs out.
        /// </summary>
        public void CheckTouches()
        {
            if (isTouch && !isTouchOnItem)
            {
                if (touchDuration < ONE_TOUCH_TIME)
                {                    
                    touchDuration += Time.deltaTime;

                    // Two taps inside the window end it early and reset the counters.
                    if (touchCount == 2)
                    {
                        touchDuration = 0;
                        touchCount = 0;
                        isTouch = false;
                    }

                    
                }
                else
                {
                    touchDuration = 0;
                    touchCount = 0;
                    isTouch = false;
                }
            }

        }

	}
}
