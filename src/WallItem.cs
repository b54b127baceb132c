/*
 * Keeps an item on one of four walls around a rectangular floor. A trigger box smaller than the
 * floor, floorBounds, marks where the item may sit. Raycasts from the world origin through the
 * item or the pointer find the wall, and that wall index picks the item's yaw and shadow light
 * vector from two lookup lists. Dragging projects the pointer onto floorBounds' edge, keeps the
 * grab offset and clamps along the wall. Mouse-down saves the wall index that SetOldPosition
 * restores.
 */
using System.Collections.Generic;
using item;
using LostPolygon.SwiftShadows;
using UnityEngine;
using util;

public class WallItem : ItemController
{
    private readonly float MAX_Y = 2f;
    private readonly float MIN_Y = 1f;

    private bool firstTime = true;

    /// <summary>
    /// Wall index saved at mouse-down, first placement or confirmed load; SetOldPosition restores
    /// it.
    /// </summary>
    private int oldWallIndex;
    private bool itemBlocked;
    
    private float nextWallPercent = 50f;
    
    
    private string CHILDSHADOW = "GameObject";

    /// <summary>
    /// Found in Awake on a child; it is null when absent, and each use checks for that.
    /// </summary>
    private SwiftShadow shadow;


    public float wallOffset = .03f;

    private BoxCollider floorBounds;
    /// <summary>
    /// The wall the pointer is over, written by GetHitWithFloor and read by DragItem to choose the
    /// clamped axis.
    /// </summary>
    private int fingerWallIndex;

    private List<Wall> walls = new List<Wall>();

    /// <summary>
    /// Indexed by wall index: item yaw and shadow light direction.
    /// </summary>
    private List<Vector3> itemWallRotation { get; set; }
    private List<Vector3> shadowRotation { get; set; }

    private bool checkRotation;
    
    /// <summary>
    /// Half the collider's x size times x scale; it is the end margin in CheckMaxValue and,
    /// doubled, shrinks floorBounds.
    /// </summary>
    private float itemWidth;

    public override void Start()
    {
        base.Start();
    }

    public void Awake()
    {
        var childShadow = transform.Find(CHILDSHADOW);
        if (childShadow != null)
        {
            shadow = childShadow.GetComponent<SwiftShadow>();
        }
    }

    /// <summary>
    /// The wall and rotation are re-read from the position each frame, but only while a touch is
    /// active.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (isTouchStarted)
        {
            SetWallRotation();
        }
    }

    /// <summary>
    /// The limits are half of floorBounds' size around the origin, where it sits; a 5 x 4 box gives
    /// x in [-2.5, 2.5] and z in [-2, 2]. floorBounds must already exist when its size is read
    /// here.
    /// </summary>
    public override void initItemSettings()
    {
        itemWidth = gameObject.GetComponent<BoxCollider>().size.x / 2 * transform.localScale.x;

        base.initItemSettings();
        walls.Add(GameObject.Find(WALL1).GetComponent<Wall>());

        maxZ = floorBounds.size.z / 2;
        
        walls.Add(GameObject.Find(WALL2).GetComponent<Wall>());
        maxX = floorBounds.size.x / 2;

        walls.Add(GameObject.Find(WALL3).GetComponent<Wall>());
        minZ = -floorBounds.size.z / 2;
        
        walls.Add(GameObject.Find(WALL4).GetComponent<Wall>());
        minX = -floorBounds.size.x / 2;

        InitCameraDecorPositions();

        itemPosition = transform.position;
    }

    protected override void InitPrecalculateItems()
    {
        // floorBounds is the floor shrunk by itemWidth on each side, 0.01 high and placed at the
        // origin. Example: a 6 x 5 floor with itemWidth 0.5 gives 5 x 4. A standable item also
        // loses 0.3 on x with its center at -0.15, which keeps the -x side and pulls +x in by 0.3.
        floorBounds = new GameObject(name + "FloorBounds",
            new System.Type[] {typeof(BoxCollider)})
            .GetComponent<BoxCollider>();

        var extralength = floor.size.x - itemWidth * 2;

        if (itemData.isStandable)
        {
            extralength -= 0.3f;
            floorBounds.center = new Vector3(-.15f, 0, 0);
        }

        floorBounds.size = new Vector3(extralength, 0.01f, floor.size.z - itemWidth * 2);
        
        floorBounds.isTrigger = true;
        floorBounds.gameObject.layer = 14;
        floorBounds.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Both lists must be filled before SetWallRotation indexes them. A confirmed item takes its
    /// wall index and yaw from saved data.
    /// </summary>
    private void InitCameraDecorPositions()
    {
        itemWallRotation = new List<Vector3>();
        itemWallRotation.Add(new Vector3(0, 0, 0));
        itemWallRotation.Add(new Vector3(0, 90, 0));
        itemWallRotation.Add(new Vector3(0, 180, 0));
        itemWallRotation.Add(new Vector3(0, -90, 0));

        shadowRotation = new List<Vector3>();
        shadowRotation.Add(new Vector3(-1, 0, 0));
        shadowRotation.Add(new Vector3(0, 0, 1));
        shadowRotation.Add(new Vector3(1, 0, 0));
        shadowRotation.Add(new Vector3(0, 0, -1));

        if (itemData.isConfirmed)
        {
            wallIndex = itemData.wallIndex;
            transform.rotation = Quaternion.Euler(new Vector3(0, itemData.rotateY, 0));

            oldWallIndex = wallIndex;

            if (shadow != null)
            {
                shadow.LightVector = shadowRotation[wallIndex];
            }
        }
        else
        {
            SetWallRotation();
        }
    }

    public override void SetFromShopItemRotateion()
    {
    }

    /// <summary>
    /// Casts from the origin, just above floorBounds, horizontally through the item to find its
    /// wall; a change of wall resets the drag offset. The local oldWallIndex shadows the field,
    /// which is left untouched.
    /// </summary>
    private void SetWallRotation()
    {
        var floorY = floorBounds.transform.position.y + .001f;

        var ray = new Ray(new Vector3(0, floorY, 0),
            new Vector3(transform.position.x, floorY, transform.position.z) -
            new Vector3(0, floorY, 0));
        var oldWallIndex = wallIndex;

        wallIndex = GetWallIndex(ray);

        
        
        if (oldWallIndex != wallIndex)
        {
            offset = new Vector3(0, floorY, 0);
        }

        transform.rotation = Quaternion.Euler(itemWallRotation[wallIndex]);

        if (triggeredItems.Count == 0)
        {
            oldRotateY = transform.rotation.eulerAngles.y;
        }

        if (shadow != null)
        {
            shadow.LightVector = shadowRotation[wallIndex];
        }
    }

    /// <summary>
    /// Every wall is moved to layer 13 so the mask selects them, and afterwards each gets back the
    /// layer walls[0] had. A miss yields 0, and index 4 is folded to 0, so they share the same list
    /// entries.
    /// </summary>
    private int GetWallIndex(Ray ray)
    {
        int TEMPLAYER = 13;
        int mask = 1 << TEMPLAYER;
        var layer = walls[0].gameObject.layer;
        foreach (var wall in walls)
        {
            wall.gameObject.layer = TEMPLAYER;
        }

        RaycastHit hit;
        var finalWallIndex = 0;

        raytodraw.Clear();
        raytodraw.Add(ray);
        if (Physics.Raycast(ray, out hit, float.MaxValue, mask))
        {
            finalWallIndex = hit.collider.GetComponent<Wall>().wallindex;
        }

        foreach (var wall in walls)
        {
            wall.gameObject.layer = layer;
        }

        if (finalWallIndex == 4)
        {
            finalWallIndex = 0;
        }

        return finalWallIndex;
    }

    /// <summary>
    /// wallPosIndex 0–3 puts the item mid-side on +z, +x, -z or -x at its saved height.
    /// SetWallRotation then recomputes wallIndex from that position, so itemData stores the
    /// raycast's index.
    /// </summary>
    public override void InitItemFirstPos()
    {
        var y = itemData.y;
        if (scene.wallPosIndex == 0)
        {
            transform.position = new Vector3(0, y, maxZ);
            wallIndex = 1;
        }
        else if (scene.wallPosIndex == 1)
        {
            transform.position = new Vector3(maxX, y, 0);
            wallIndex = 2;
        }
        else if (scene.wallPosIndex == 2)
        {
            transform.position = new Vector3(0, y, minZ);
            wallIndex = 3;
        }
        else if (scene.wallPosIndex == 3)
        {
            transform.position = new Vector3(minX, y, 0);
            wallIndex = 0;
        }

        itemPosition = transform.position;

        SetWallRotation();


        itemData.wallIndex = wallIndex;
        oldWallIndex = wallIndex;
        itemData.rotateY = transform.rotation.eulerAngles.y;
        itemData.x = transform.position.x;
        itemData.y = transform.position.y;
        itemData.z = transform.position.z;
    }

    /// <summary>
    /// A zero itemOldPosition means none was recorded, and the position stays. One equal to the
    /// current position sends the item to itemInitPosition instead.
    /// </summary>
    public override void SetOldPosition()
    {
        if (itemOldPosition != Vector3.zero)
        {
            if (itemOldPosition == transform.position)
            {
                transform.position = itemInitPosition;
            }
            else
            {
                transform.position = itemOldPosition;
            }
        }

        wallIndex = oldWallIndex;
        ConfirmItem();
    }

    /// <summary>
    /// Always reports success; the rotation is refreshed only when the base check passes.
    /// </summary>
    protected override bool CheckItemPosition()
    {
        if (base.CheckItemPosition())
        {
            SetWallRotation();
        }

        return true;
    }

    public override void SetOldRotation()
    {
        SetWallRotation();
        ConfirmItem();
    }

    /// <summary>
    /// offset is the item minus the pointer's floorBounds point, so dragging keeps the grab spot;
    /// the call also sets fingerWallIndex.
    /// </summary>
    public override void InitMouseDown()
    {
        isWallExit = true;
        isFloorExit = false;
        oldWallIndex = wallIndex;

        itemDragRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float distanceToPlane;

        plane.Raycast(itemDragRay, out distanceToPlane);
        mousePosition = GetHitWithFloor(itemDragRay.GetPoint(distanceToPlane), Vector3.zero);

        offset = transform.position - mousePosition;
    }

    protected override void DragItem()
    {
        itemDragRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        float distanceToPlane;
        var hit = plane.Raycast(itemDragRay, out distanceToPlane);
        if (hit)
        {
            mousePosition = GetHitWithFloor(itemDragRay.GetPoint(distanceToPlane), Vector3.zero);
            mousePosition += offset;
            
            pointtodraw.Clear();
            
            // This local shadows the field: it is the full scaled depth plus 0.05. With floor z 6
            // and depth 1 it is 1.05, giving a limit of 3 - 0.525 = 2.475. Only a clamped move
            // snaps the other coordinate to that floorBounds side.
            var itemWidth = bc.size.z * transform.localScale.z + .05f;

            if (fingerWallIndex == 0)
            {
                if (mousePosition.z > floor.size.z / 2 - itemWidth / 2)
                {
                    mousePosition.z = floor.size.z / 2 - itemWidth / 2;
                    mousePosition.x = -floorBounds.size.x / 2;
                }
                else if (mousePosition.z < -floor.size.z / 2 + itemWidth / 2)
                {
                    mousePosition.z = -floor.size.z / 2 + itemWidth / 2;
                    mousePosition.x = -floorBounds.size.x / 2;
                }
            }
            else if (fingerWallIndex == 1)
            {
                if (mousePosition.x > floor.size.x / 2 - itemWidth / 2)
                {
                    mousePosition.x = floor.size.x / 2 - itemWidth / 2;
                    mousePosition.z = floorBounds.size.z / 2;
                }
                else if (mousePosition.x < -floor.size.x / 2 + itemWidth / 2)
                {
                    mousePosition.x = -floor.size.x / 2 + itemWidth / 2;
                    mousePosition.z = floorBounds.size.z / 2;
                }
            }
            else if (fingerWallIndex == 2)
            {
                if (mousePosition.z > floor.size.z / 2 - itemWidth / 2)
                {
                    mousePosition.z = floor.size.z / 2 - itemWidth / 2;
                    mousePosition.x = floorBounds.size.x / 2;
                }
                else if (mousePosition.z < -floor.size.z / 2 + itemWidth / 2)
                {
                    mousePosition.z = -floor.size.z / 2 + itemWidth / 2;
                    mousePosition.x = floorBounds.size.x / 2;
                }
            }
            else if (fingerWallIndex == 3)
            {
                if (mousePosition.x > floor.size.x / 2 - itemWidth / 2)
                {
                    mousePosition.x = floor.size.x / 2 - itemWidth / 2;
                    mousePosition.z = -floorBounds.size.z / 2;
                }
                else if (mousePosition.x < -floor.size.x / 2 + itemWidth / 2)
                {
                    mousePosition.x = -floor.size.x / 2 + itemWidth / 2;
                    mousePosition.z = -floorBounds.size.z / 2;
                }
            }

            // While nothing is triggered, this records the position before the move for
            // SetOldPosition.
            if (triggeredItems.Count == 0)
            {
                itemOldPosition = transform.position;
            }

            transform.position = new Vector3(mousePosition.x, transform.position.y, mousePosition.z);

            CalculateABCD();
        }
    }

    /// <summary>
    /// The reversed ray starts 5 units out along point-to-position and aims back at point. It sets
    /// fingerWallIndex, and with floorBounds briefly on layer 13, its hit is returned; a miss
    /// returns Vector3.zero. The layer is restored on both paths.
    /// </summary>
    private Vector3 GetHitWithFloor(Vector3 position, Vector3 point)
    {
        var floorY = floorBounds.transform.position.y + .001f;

        var ray = new Ray(new Vector3(point.x, floorY, point.z),
            new Vector3(position.x, floorY, position.z) - new Vector3(point.x, floorY, point.z));
        var reversedRay = new Ray(ray.GetPoint(5f), -ray.direction);

        fingerWallIndex = GetWallIndex(reversedRay);

        RaycastHit hit;
        int TEMPLAYER = 13;
        int mask = 1 << TEMPLAYER;
        var layer = floorBounds.gameObject.layer;
        floorBounds.gameObject.layer = TEMPLAYER;
        if (Physics.Raycast(reversedRay, out hit,
            Mathf.Infinity, mask))
        {
            floorBounds.gameObject.layer = layer;
            pointtodraw.Add(hit.point);
            return hit.point;
        }

        floorBounds.gameObject.layer = layer;
        return Vector3.zero;
    }

    public void CheckMaxValue()
    {
        // Wall indexes 2 and 4 (folded to 0) run along z and 1 and 3 along x; the position is clamped one item
        // width from each end, and the wall touched becomes collisionWall.
        if (wallIndex == 2 || wallIndex == 4 || wallIndex == 0)
        {
            // With maxZ 2.5 and itemWidth 0.5, z 2.8 becomes 2.0 and collisionWall becomes WALL1.
            if (itemPosition.z > maxZ - itemWidth)
            {
                itemPosition.z = maxZ - itemWidth;
                collisionWall = GameObject.Find(ItemController.WALL1).GetComponent<BoxCollider>();
            }
            else if (itemPosition.z < minZ + itemWidth)
            {
                itemPosition.z = minZ + itemWidth;
                collisionWall = GameObject.Find(ItemController.WALL3).GetComponent<BoxCollider>();
            }
            else
            {
                collisionWall = null;
            }

            if (wallIndex == 2)
            {
                itemPosition.x = maxX;
            }
            else if (wallIndex == 4 || wallIndex == 0)
            {
                itemPosition.x = minX;
            }
        }
        else if (wallIndex == 1 || wallIndex == 3)
        {
            if (itemPosition.x > maxX - itemWidth)
            {
                itemPosition.x = maxX - itemWidth;
                collisionWall = GameObject.Find(ItemController.WALL2).GetComponent<BoxCollider>();
            }
            else if (itemPosition.x < minX + itemWidth)
            {
                itemPosition.x = minX + itemWidth;
                collisionWall = GameObject.Find(ItemController.WALL4).GetComponent<BoxCollider>();
            }
            else
            {
                collisionWall = null;
            }

            if (wallIndex == 1)
            {
                itemPosition.z = maxZ;
            }
            else if (wallIndex == 3)
            {
                itemPosition.z = minZ;
            }
        }
    }

    /// <summary>
    /// Blocked when the wall is tied to scene.wallPosIndex: 0 with wall 1 or 0/4, 1 with 1 or 2, 2
    /// with 2 or 3, 3 with 3 or 0/4. Other values never block.
    /// </summary>
    public bool CheckMouseDown()
    {
        itemBlocked = false;
        if (scene.wallPosIndex == 0)
        {
            if (wallIndex == 1 || wallIndex == 4 || wallIndex == 0)
            {
                itemBlocked = true;
            }
        }
        else if (scene.wallPosIndex == 1)
        {
            if (wallIndex == 1 || wallIndex == 2)
            {
                itemBlocked = true;
            }
        }
        else if (scene.wallPosIndex == 2)
        {
            if (wallIndex == 2 || wallIndex == 3)
            {
                itemBlocked = true;
            }
        }
        else if (scene.wallPosIndex == 3)
        {
            if (wallIndex == 3 || wallIndex == 4 || wallIndex == 0)
            {
                itemBlocked = true;
            }
        }

        return itemBlocked;
    }

    private void FixedUpdate()
    {
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        foreach (var ray in raytodraw)
        {
            Gizmos.DrawRay(ray.origin, ray.direction * 3.0f);
        }
    }

    private void OnDestroy()
    {
        Destroy(floorBounds);
    }
}
