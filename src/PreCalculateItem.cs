/*
 * Tracks the walls and items whose triggers overlap an item's footprint box, and works out a
 * contact point against one of them. Each frame CalculateABCD refreshes the four top-face corners
 * of the box collider into abcd. OnTriggerStay adds qualifying colliders to triggeredObjects, but
 * only in decor mode, and OnTriggerExit removes them; triggerCount is kept in step with that list.
 * GetContactPoint prefers a tracked wall, otherwise the first entry. It writes start and contact
 * positions into the owning ItemController's lists, using GetPerpendicularPoint to project corners
 * onto the other box's edges.
 */
using System.Collections.Generic;
using item;
using UnityEngine;
using util;

public class PreCalculateItem : MonoBehaviour
{
    public enum PrecalculateType
    {
        WALL,
        ITEM
    }

    /// <summary>
    /// Mirrors triggeredObjects.Count: every add or remove of an entry also adjusts it, and
    /// GetContactPoint scans up to it.
    /// </summary>
    public int triggerCount;
    public ItemController itemController;
    public BoxCollider bc;
    public PrecalculateType type;

    //index of other item's triggered point
    private int lastIndex;
    public Vector3 lastPosition;

    /// <summary>
    /// World-space corners of the collider's top face, in order around the rectangle and flattened
    /// to y 0.1; Start creates the four slots and CalculateABCD overwrites them.
    /// </summary>
    public List<Vector3> abcd = new List<Vector3>();
    public List<Ray> rays = new List<Ray>();
    public List<Collider> triggeredObjects = new List<Collider>();
    public List<Ray> otherToSelf = new List<Ray>();

    private List<Vector3> abcdDraw = new List<Vector3>();
    /// <summary>
    /// Debug data for OnDrawGizmos: the last contact pair found and the edge rays kept by
    /// GetPerpendicularPoint.
    /// </summary>
    private List<Vector3> pointtodraw = new List<Vector3>();
    private List<Ray> raytodraw = new List<Ray>();
    
    private void Start()
    {
        // An inspector-assigned collider is kept; the corner slots are made either way, as
        // CalculateABCD writes them by index.
        if (bc == null)
        {
            bc = GetComponent<BoxCollider>();    
        }
            
        abcd.Add(new Vector3());
        abcd.Add(new Vector3());
        abcd.Add(new Vector3());
        abcd.Add(new Vector3());
            
        CalculateABCD();

        gameObject.layer = 23;
            
        lastPosition = transform.position;
    }

    private void Update()
    {
        CalculateABCD();
    }

    /// <summary>
    /// Corners are the collider center plus ±extents on x and z at +extents.y, mapped by the matrix
    /// taken before the rotation is reset, so they still follow the item's rotation. Example: size
    /// (2,1,4), center zero and an unrotated transform at the origin give abcd[0]=(1,0.1,2),
    /// [1]=(-1,0.1,2), [2]=(-1,0.1,-2), [3]=(1,0.1,-2).
    /// </summary>
    public void CalculateABCD()
    {
        var m = transform.localToWorldMatrix;
        var q = transform.rotation;
        transform.rotation = Quaternion.identity;
        var collider = GetComponent<BoxCollider>();
        var extents = collider.size / 2;
        abcd[0] = m.MultiplyPoint3x4(extents + collider.center);
        abcd[1] = m.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, extents.z) + collider.center);

        abcd[3] = m.MultiplyPoint3x4(new Vector3(extents.x, extents.y, -extents.z) + collider.center);
        abcd[2] = m.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, -extents.z) + collider.center);

        // Flattening puts the corners of every item at one height, so distances between corners
        // are horizontal.
        abcd[0] = new Vector3(abcd[0].x, 0.1f, abcd[0].z);
        abcd[1] = new Vector3(abcd[1].x, 0.1f, abcd[1].z);
        abcd[2] = new Vector3(abcd[2].x, 0.1f, abcd[2].z);
        abcd[3] = new Vector3(abcd[3].x, 0.1f, abcd[3].z);
        transform.rotation = q;
        abcdDraw.Clear();
        abcdDraw.Add(abcd[0]);
        abcdDraw.Add(abcd[1]);
        abcdDraw.Add(abcd[2]);
        abcdDraw.Add(abcd[3]);
    }
    
    /// <summary>
    /// This runs every frame an overlap lasts, so the Contains check keeps each collider listed
    /// once. An under item tracks only objects without an ItemController, and other items skip
    /// under items, so an under item and an ordinary item never track each other.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (triggeredObjects.Contains(other)) return;
        if (other.gameObject.Equals(itemController.gameObject)) return;
        if (other.gameObject.GetComponent<Wall>() == null && other.gameObject.GetComponent<ItemController>() == null) return;

        if (manager.GameModeManager.instance.IsDecorMode())
        {
            if (type == PrecalculateType.WALL && other.GetComponent<Wall>() == null) return;

            if (itemController.itemData.itemTypeString.Equals(data.ItemData.UNDER_ITEM))
            {
                var otherIc = other.gameObject.GetComponent<ItemController>();
                if (otherIc != null) return;
            }
            else
            {
                var otherIc = other.gameObject.GetComponent<ItemController>();
                if (otherIc != null && otherIc.itemData.itemTypeString.Equals(data.ItemData.UNDER_ITEM)) return;
            }

            triggeredObjects.Add(other);
            triggerCount++;
        }
    }

    /// <summary>
    /// With no collider given, the first Wall in triggeredObjects is swapped into index 0 and used;
    /// otherwise index 0 is used. GetPerpendicularPoint depends on that slot. A destroyed entry
    /// found during the scan is removed, and the call returns with no result. Results are appended
    /// to itemController's precalcCenter, which is cleared here, and to contactPoint.
    /// </summary>
    public void GetContactPoint(BoxCollider triggeredObject)
    {
        itemController.otherIC = null;
        if (triggeredObject == null)
        {
            for (int i = 0; i < triggerCount; i++)
            {
                if (triggeredObjects[i] == null)
                {
                    triggeredObjects.RemoveAt(i);
                    triggerCount--;
                    return;
                }
                
                if (triggeredObjects[i].GetComponent<Wall>() != null)
                {
                    triggeredObject = (BoxCollider) triggeredObjects[i];
                    triggeredObjects[i] = triggeredObjects[0];
                    triggeredObjects[0] = triggeredObject;
                    break;
                }
            }

            if (triggeredObject == null && triggerCount > 0)
            {
                triggeredObject = (BoxCollider) triggeredObjects[0];
            }
        }

        if (triggeredObject == null) return;

        itemController.other = triggeredObject.gameObject;

        BoxCollider bc = GetComponent<BoxCollider>();

        // Both start positions take the lower of the two box centers' world heights.
        var lastY = Mathf.Min(
            itemController.transform.TransformPoint(itemController.bc.center).y,
            triggeredObject.transform.TransformPoint(triggeredObject.center).y);
        
        var otherStartPosition = new Vector3(triggeredObject.transform.TransformPoint(triggeredObject.center).x, lastY,
            triggeredObject.transform.TransformPoint(triggeredObject.center).z);

        var selfStartPosition = new Vector3(transform.position.x, lastY, transform.position.z);
        
        otherToSelf.Clear();
        itemController.precalcCenter.Clear();

        if (triggeredObject.GetComponent<Wall>() != null)
        {
            pointtodraw.Clear();
            raytodraw.Clear();

            // This is reassigned after selfStartPosition was built, so the wall ray runs at floor
            // height while the stored start keeps the lower center height.
            lastY = itemController.floor.transform.position.y;

            CalculateABCD();

            // The contact corner is the first one PointInOABB reports outside the floor; if all
            // four are inside, abcd[0] stays.
            var minDistIndex = abcd[0];

            for (int j = 0; j < abcd.Count; j++)
            {
                if (!ItemController.PointInOABB(abcd[j], itemController.floor))
                {
                    minDistIndex = abcd[j];
                    break;
                }
            }

            // This is a horizontal ray from that corner toward the vertical axis through the
            // origin; a corner at (3, y, 1) gets direction (-3, 0, -1). Its copy, started 5 units
            // behind, is cast on the floor and the hit goes to gizmo.
            var ray = new Ray(new Vector3(minDistIndex.x, lastY, minDistIndex.z),
                new Vector3(0, lastY, 0) - new Vector3(minDistIndex.x, lastY, minDistIndex.z));
            var reversedRay = new Ray(ray.GetPoint(-5), ray.direction);
            itemController.gizmo.Add(Util.RayHitColliderPoint(reversedRay, itemController.floor));
            
            itemController.precalcCenter.Add(selfStartPosition);
            itemController.contactPoint.Add(minDistIndex);
        }
        else
        {
            //other is item

            if (!itemController.itemData.isWallItem)
            {
                raytodraw.Clear();
                pointtodraw.Clear();

                // Wall items skip this branch. The other collider must carry an ItemController,
                // since its abcd is read below.
                itemController.otherIC = triggeredObject.gameObject.GetComponent<ItemController>();
                
                CalculateABCD();

                //find the min distance between self points and other item points
                var index = 0;
                var minDist = float.MaxValue;
                
                Vector3 contactVector = Vector3.zero;
                Vector3 selfContactVector = Vector3.zero;

                // In the first pass, own corners inside the other box are projected onto its
                // edges; the second pass does the reverse. The shortest projection wins, and with
                // <= a tie goes to the later candidate. Example: an own corner 0.2 from its
                // projection and an other corner 0.1 from its projection make the other corner
                // contactVector.
                for (int i = 0; i < abcd.Count; i++)
                {
                    if (ItemController.PointInOABB(abcd[i], triggeredObject))
                    {
                            var per = GetPerpendicularPoint(i, triggeredObject);
                            
                            if (float.IsNaN(per.x)) continue;

                            if (Vector3.Distance(per, abcd[i]) <= minDist)
                            {
                                minDist = Vector3.Distance(per, abcd[i]);

                                contactVector = per;
                                selfContactVector = abcd[i];
                                        
                                lastIndex = i;
                                index++;
                            }
                    }
                }

                for (int i = 0; i < itemController.otherIC.abcd.Count; i++)
                {
                    if (ItemController.PointInOABB(itemController.otherIC.abcd[i], bc))
                    {
                            var per = GetPerpendicularPoint(i, bc);
                            
                            if (float.IsNaN(per.x)) continue;

                            if (Vector3.Distance(per, itemController.otherIC.abcd[i]) <= minDist)
                            {
                                minDist = Vector3.Distance(per, itemController.otherIC.abcd[i]);

                                contactVector = itemController.otherIC.abcd[i];
                                selfContactVector = per;
                                        
                                index++;
                            }
                    }
                }

                // If neither pass found a candidate, both vectors are still Vector3.zero and are
                // stored as they are.
                itemController.gizmo.Add(contactVector);
                itemController.contactPoint.Add(selfContactVector);
                itemController.precalcCenter.Add(selfStartPosition);
                
                pointtodraw.Add( selfContactVector);
                pointtodraw.Add( contactVector);
            }
        }
    }

    public void GetContactPoint()
    {
        GetContactPoint(null);
    }

    /// <summary>
    /// Starting at corner a[pointIndex], this builds rays along both directions of b's two edges
    /// (b0–b1, b1–b2). It keeps the rays whose point 0.1 along lies inside c, passes each through
    /// Util.ReverseRay with 10, and casts it on collider. The hit nearest the corner is returned,
    /// or NaN when no ray was kept; callers skip NaN.
    /// </summary>
    private Vector3 GetPerpendicularPoint(int pointIndex, BoxCollider collider, bool increment = true)
    {
        var a = abcd;
        var b = itemController.otherIC.abcd;
        var c = bc;

        // When collider's object has no ItemController, the roles swap: corners come from the
        // other item, edges from this one, and containment is tested against triggeredObjects[0].
        if (collider.GetComponent<ItemController>() == null)
        {
            a = itemController.otherIC.abcd;
            b = abcd;
            c = (BoxCollider)triggeredObjects[0];
        }

        var rays = new List<Ray>();
        rays.Add(new Ray(a[pointIndex],
            b[0] - b[1]));
        rays.Add(new Ray(a[pointIndex],
            b[1] - b[0]));
        rays.Add(new Ray(a[pointIndex],
            b[2] - b[1]));
        rays.Add(new Ray(a[pointIndex],
            b[1 ] - b[2]));

        var newRays = new List<Ray>();

        foreach (var ray in rays)
        {
            if (ItemController.PointInOABB(ray.GetPoint(.1f), c))
            {
                newRays.Add(ray);
                raytodraw.Add(ray);
            }
        }

        var min = float.MaxValue;
        var minIndex = 0;
        var contactVector = new Vector3(float.NaN, float.NaN, float.NaN);

        for (int i = 0; i < newRays.Count; i++)
        {
            var ray = newRays[i];
            var rayHitContactVector = Util.RayHitColliderPoint(Util.ReverseRay(ray, 10), collider);
            if (min >= Vector3.Distance(a[pointIndex], rayHitContactVector))
            {
                contactVector = rayHitContactVector;
                min = Vector3.Distance(a[pointIndex], rayHitContactVector);
                minIndex = i;
            }
        }

        return contactVector;
    }

    /// <summary>
    /// Unlike OnTriggerStay, removal is not limited to decor mode; untracked colliders are ignored.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.Equals(itemController.gameObject)) return;
        if (triggeredObjects.Contains(other))
        {
            triggeredObjects.Remove(other);
            triggerCount--;

            lastPosition = transform.position;
        }
    }

    /// <summary>
    /// The last pointtodraw entry is the other-side contact (black) and the one before it is this
    /// item's contact (white), as GetContactPoint appends them.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        
        if (pointtodraw.Count > 1)
        {
            Gizmos.color = Color.black;
            Gizmos.DrawSphere(pointtodraw[pointtodraw.Count -1], .04f);
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(pointtodraw[pointtodraw.Count - 2], .04f);
        }
        
        Gizmos.color = Color.red;
        foreach (var ray in raytodraw)
        {
            Gizmos.DrawRay(ray);
        }
    }
}
