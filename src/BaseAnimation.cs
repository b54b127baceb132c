/*
 * Base component for animated characters: it shares the animation name constants, holds the
 * current atlas region and reports that region's packed size. GetData returns null unless a
 * subclass overrides it.
 */
using texturePacker;
using UnityEngine;

public class BaseAnimation : MonoBehaviour
{
	public static readonly string ANIM_NAME_WALK = "walk";
	public static readonly string ANIM_NAME_RUN = "run";
	public static readonly string ANIM_NAME_EAT = "eat";
	public static readonly string ANIM_NAME_RANDOM = "random";
	public static readonly string ANIM_NAME_FINGER = "finger";
	public static readonly string ANIM_NAME_FINGERSLEEP = "fingersleep";
	public static readonly string ANIM_NAME_STAND = "stand";
	public static readonly string ANIM_NAME_SIT = "sit";
	public static readonly string ANIM_NAME_SLEEP = "sleep";
	public static readonly string ANIM_NAME_WALKHEAVY = "walkheavyshort";
	public static readonly string ANIM_NAME_SNIFF = "sniff";
	public static readonly string ANIM_NAME_BARK = "bark";
    public static readonly string ANIM_NAME_PLAY = "play";


    public AtlasRegion curRegion { get; set; }

    void Start()
    {

    }

    void Update()
    {

    }

    public virtual data.GlobalData GetData()
    {
        return null;
    }

    /// <summary>
    /// Width and height read the packed size of curRegion, so a region must be assigned before
    /// either is called.
    /// </summary>
    public float getWidth()
    {
        return curRegion.packedWH.x;
    }

    public float getHeight()
    {
        return curRegion.packedWH.y;
    }
}
