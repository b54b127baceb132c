/*
 * Builds per-species bone-shape ranges from a Differences.json file and applies them to a Spine
 * skeleton so one pet rig can be stretched between a minimum and a maximum look. GetDiffs reads
 * the file once per species and, for each body-part key pair, GetCurDif turns the min and max
 * entries into per-bone offsets from the setup pose via GetBoneMinMaxParams, storing them in the
 * matching dictionary. ChangePetParams later blends one of those dictionaries by a percentage and
 * adds the result onto the bone setup data. The remaining methods are small helpers for scaling
 * live bones, finding animations and setting the skin.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Spine;
using UnityEngine;
using data;
using System;
using Animation = Spine.Animation;

public class CraftPetsManager
{   
    /// <summary>
    /// Bone names looked up on the skeleton; BONE_BODY_LEFT decides which bone's vertical shift
    /// becomes sitOffset.
    /// </summary>
    private readonly string BONE_BODY_LEFT = "body-left";
    private readonly string BONE_BODY_RIGHT = "body-right";
    private readonly string BONE_MOUTH = "UpperChin";
    private readonly string BONE_TAIL = "Tail1";
    private readonly string BONE_EYE1 = "Leye";
    private readonly string BONE_EYE2 = "Reye";
    private readonly string BONE_EAR1 = "Lear";
    private readonly string BONE_EAR2 = "Rear";

    //Json names
    private readonly string BODY_HEIGHT_MIN = "tall";
    /// <summary>
    /// Each body part has a key pair: the plain key holds the minimum pose and the key ending in
    /// "1" the maximum pose.
    /// </summary>
    private readonly string BODY_HEIGHT_MAX = "tall1";
    private readonly string BODY_WIDTH_MIN = "long";
    private readonly string BODY_WIDTH_MAX = "long1";
    private readonly string TAIL_MIN = "tail";
    private readonly string TAIL_MAX = "tail1";
    private readonly string MOUTH_MIN = "mouth";
    private readonly string MOUTH_MAX = "mouth1";
    private readonly string EARS_MIN = "ears";
    private readonly string EARS_MAX = "ears1";
    private readonly string EYES_MIN = "eyes";
    private readonly string EYES_MAX = "eyes1";
    private readonly string NOSE_MIN = "nose";
    private readonly string NOSE_MAX = "nose1";
    private readonly string CURVYTAIL_MIN = "curvytail";
    private readonly string CURVYTAIL_MAX = "curvytail1";

    /// <summary>
    /// Animation names; only the sit name is looked up, inside UpdateAnimations.
    /// </summary>
    readonly string UPDATE_ANIM_SIT = "sit";
    readonly string UPDATE_ANIM_EAT = "eat";

    /// <summary>
    /// Each dictionary is keyed by species, then by bone name, and holds that bone's min and max
    /// offsets for one body part.
    /// </summary>
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> bodyHeightDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> bodyWidthDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> tailDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> mouthDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> earsDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> eyesDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> noseDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    private Dictionary<string, Dictionary<string, BoneMinMaxParams>> curvytailDiffs = new Dictionary<string, Dictionary<string, BoneMinMaxParams>>();
    /// <summary>
    /// Set by ChangePetParams from the body-left bone's vertical shift when a height change is
    /// applied, negated so it can push objects back the opposite way.
    /// </summary>
    private float sitOffset;

    /// <summary>
    /// Created lazily by GetInstanse and kept for the rest of the run.
    /// </summary>
    private static CraftPetsManager instanse;
    private CraftPetsManager()
    { }
    public static CraftPetsManager GetInstanse()
    {
        if(instanse == null)
        {
            instanse = new CraftPetsManager();
        }
        return instanse;
    }
    public GameScene gameScene
    {
        get;
        set;
    }

    /// <summary>
    /// Does nothing if the species folder has no Differences.json, which leaves every dictionary
    /// without that species, so ChangePetParams skips it.
    /// </summary>
    public void GetDiffs(Skeleton skeleton, string specie, string path)
    {
        if (File.Exists(path + "/Differences.json"))
        {
            string JSON = File.ReadAllText(path + "/Differences.json");
            // Spine's JSON reader yields nested dictionaries; each body-part key maps to bone
            // names, and each bone name maps to its property values.
            IDictionary curDifs = (IDictionary)Spine.Json.Deserialize(new StringReader(JSON));

            GetCurDif(skeleton, specie, BODY_HEIGHT_MIN, BODY_HEIGHT_MAX, curDifs, bodyHeightDiffs);
            GetCurDif(skeleton, specie, BODY_WIDTH_MIN, BODY_WIDTH_MAX, curDifs, bodyWidthDiffs);
            GetCurDif(skeleton, specie, TAIL_MIN, TAIL_MAX, curDifs, tailDiffs);
            GetCurDif(skeleton, specie, MOUTH_MIN, MOUTH_MAX, curDifs, mouthDiffs);
            GetCurDif(skeleton, specie, EARS_MIN, EARS_MAX, curDifs, earsDiffs);
            GetCurDif(skeleton, specie, EYES_MIN, EYES_MAX, curDifs, eyesDiffs);
            GetCurDif(skeleton, specie, NOSE_MIN, NOSE_MAX, curDifs, noseDiffs);
            GetCurDif(skeleton, specie, CURVYTAIL_MIN, CURVYTAIL_MAX, curDifs, curvytailDiffs);
        }
    }

    /// <summary>
    /// Merges the min and max entries for one body part into a bone-to-offset map and stores it
    /// under the species. If the species is already present, the new map is dropped and the first
    /// one is kept.
    /// </summary>
    public void GetCurDif(Skeleton skeleton, string specie, string difMin, string difMax, IDictionary difJson, Dictionary<string, Dictionary<string, BoneMinMaxParams>> diffs)
    {
        Dictionary<string, object> curMinPart = new Dictionary<string, object>();
        Dictionary<string, object> curMaxPart = new Dictionary<string, object>();
        Dictionary<string, BoneMinMaxParams> curDif = new Dictionary<string, BoneMinMaxParams>();
        if (difJson.Contains(difMin))
        {
            // The cast does not copy, so the later Remove calls change this part of the parsed
            // JSON object itself.
            curMinPart = (Dictionary<string, object>)difJson[difMin];
        }
        if (difJson.Contains(difMax))
        {
            curMaxPart = (Dictionary<string, object>)difJson[difMax];
        }
        string boneName;
        BoneData boneDefault;
        BoneMinMaxParams curBoneMinMax;
        foreach (KeyValuePair<string, object> curPart in curMinPart)
        {
            boneName = curPart.Key;
            boneDefault = skeleton.FindBone(boneName).data;
            // A bone listed under both keys gets both ends from one call and is removed from the
            // max part so the second loop does not add it twice.
            if (curMaxPart.ContainsKey(boneName))
            {
                curBoneMinMax = GetBoneMinMaxParams(boneDefault, (Dictionary<string, object>)curPart.Value, (Dictionary<string, object>)curMaxPart[boneName]);
                if (curBoneMinMax != null)
                {
                    curDif.Add(boneName, curBoneMinMax);
                    curMaxPart.Remove(boneName);
                }
            }
            else
            {
                // A bone listed only under the min key gets 0 offsets at the max end.
                curBoneMinMax = GetBoneMinMaxParams(boneDefault, (Dictionary<string, object>)curPart.Value, null);
                if (curBoneMinMax != null)
                {
                    curDif.Add(boneName, curBoneMinMax);
                }
            }
        }
        // Whatever is left here appeared only under the max key, so its min end is 0.
        foreach (KeyValuePair<string, object> curPart in curMaxPart)
        {
            boneName = curPart.Key;
            boneDefault = skeleton.FindBone(boneName).data;
            curBoneMinMax = GetBoneMinMaxParams(boneDefault, null, (Dictionary<string, object>)curPart.Value);
            if (curBoneMinMax != null)
            {
                curDif.Add(boneName, curBoneMinMax);
            }
        }

        if (!diffs.ContainsKey(specie))
        {
            diffs.Add(specie, curDif);
        }
    }

    /// <summary>
    /// Stores each property as an offset from the bone's setup value, not as an absolute value.
    /// Example: setup length 50, min 40, max 70 gives minLength -10 and maxLength 20. Properties
    /// absent from an entry, or a null entry, give 0.
    /// </summary>
    public BoneMinMaxParams GetBoneMinMaxParams(BoneData curBoneDefault, Dictionary<string, object> curBoneMin, Dictionary<string, object> curBoneMax)
    {
        BoneMinMaxParams curRes = new BoneMinMaxParams();
        string curKey = "length";
        curRes.minLength = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.length : 0;
        curRes.maxLength = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.length : 0;
        curKey = "scaleX";
        curRes.minScaleX = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.scaleX : 0;
        curRes.maxScaleX = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.scaleX : 0;
        curKey = "scaleY";
        curRes.minScaleY = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.scaleY : 0;
        curRes.maxScaleY = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.scaleY : 0;
        curKey = "rotation";
        curRes.minRotation = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.rotation : 0;
        curRes.maxRotation = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.rotation : 0;
        curKey = "x";
        curRes.minXY.x = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.x : 0;
        curRes.maxXY.x = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.x : 0;
        curKey = "y";
        curRes.minXY.y = (curBoneMin != null && curBoneMin.ContainsKey(curKey)) ? float.Parse(curBoneMin[curKey].ToString()) - curBoneDefault.y : 0;
        curRes.maxXY.y = (curBoneMax != null && curBoneMax.ContainsKey(curKey)) ? float.Parse(curBoneMax[curKey].ToString()) - curBoneDefault.y : 0;

        return curRes;
    }

    /// <summary>
    /// ratio is a percentage; dividing by 100 gives the Lerp factor, which Unity clamps to 0..1.
    /// Example: minLength -10, maxLength 20, ratio 50 adds 5 to the length. The offsets are added
    /// to the shared setup data, so each call stacks on the previous one instead of replacing it.
    /// </summary>
    public void ChangePetParams(Skeleton skeleton, string specie, Dictionary<string, Dictionary<string, BoneMinMaxParams>> diffs, bool isHeight, float ratio)
    {
        if (diffs.ContainsKey(specie))
        {
            ratio /= 100;
            Bone curBone;
            BoneMinMaxParams diff;
            foreach (KeyValuePair<string, BoneMinMaxParams> curDif in diffs[specie])
            {
                // The root bone is never altered, even if the JSON lists it.
                if (curDif.Key.Equals("root"))
                {
                    continue;
                }
                curBone = skeleton.FindBone(curDif.Key);
                diff = curDif.Value;
                curBone.data.length += Mathf.Lerp(diff.minLength, diff.maxLength, ratio);
                curBone.data.scaleX += Mathf.Lerp(diff.minScaleX, diff.maxScaleX, ratio);
                curBone.data.scaleY += Mathf.Lerp(diff.minScaleY, diff.maxScaleY, ratio);
                // LerpAngle blends rotation along the shorter way around the circle, so a min of
                // 350 and a max of 10 do not sweep through 180.
                curBone.data.rotation += Mathf.LerpAngle(diff.minRotation, diff.maxRotation, ratio);
                Vector2 curXY = Vector2.Lerp(diff.minXY, diff.maxXY, ratio);
                curBone.data.x += curXY.x;
                curBone.data.y += curXY.y;
                //if pet body got taller, we need offset the positon of several objects through code
                if (isHeight)
                {
                    // Example: minXY.y -2, maxXY.y 6, ratio 50 gives a y shift of 2 and sitOffset
                    // -2.
                    if (curDif.Key.Equals(BONE_BODY_LEFT))
                    {
                        sitOffset = -curXY.y;
                    }
                }
            }
            // Changing BoneData alone does not move the live bones; resetting to the setup pose
            // copies the new values onto them.
            skeleton.SetToSetupPose();
        }
    }

    #region  UNUSED
    public void UpdateAnimations(Skeleton skeleton)
    {
        Animation sitAnim = GetAnimationByName(UPDATE_ANIM_SIT, skeleton);
        if (sitAnim != null)
        {
            int boneIdx = skeleton.FindBoneIndex(BONE_BODY_LEFT);
            TranslateTimeline tt = null;
            foreach (var curTimeline in sitAnim.timelines)
            {
                if (curTimeline is TranslateTimeline && !(curTimeline is ScaleTimeline))
                {
                    tt = curTimeline as TranslateTimeline;
                    if (boneIdx == tt.boneIndex)
                    {

                        for (int i = 0; i < tt.frames.Length; i += 3)
                        {
                        }
                    }
                }

            }
        }
    }
    #endregion
    /// <summary>
    /// Linear search by exact name; returns null when the skeleton has no such animation.
    /// </summary>
    public Animation GetAnimationByName(string name, Skeleton skeleton)
    {
        foreach (Animation anim in skeleton.data.animations)
            if (anim.name == name)
                return anim;
        return null;
    }

    /// <summary>
    /// Multiplies the live bone's current scale, not its setup data, so repeated calls compound:
    /// 0.5 twice leaves a quarter.
    /// </summary>
    public void ScaleBone(Bone bone, float ratio)
    {
        bone.scaleX *= ratio;
        bone.scaleY *= ratio;
    }
    public void ScaleBone(Bone bone, float ratioX, float ratioY)
    {
        bone.scaleX *= ratioX;
        bone.scaleY *= ratioY;
    }
    public void ScaleBonesList(List<Bone> boneList, float ratioX, float ratioY)
    {
        for (int i = 0; i < boneList.Count; i++)
        {
            boneList[i].scaleX *= ratioX;
            boneList[i].scaleY *= ratioY;
        }
    }
    public void ScaleBonesList(List<Bone> boneList, float ratio)
    {
        for (int i = 0; i < boneList.Count; i++)
        {
            boneList[i].scaleX *= ratio;
            boneList[i].scaleY *= ratio;
        }
    }
    /// <summary>
    /// Pairs bones and ratios by index; bones past the end of ratioList keep their scale.
    /// </summary>
    public void ScaleBonesList(List<Bone> boneList, List<float> ratioList)
    {
        for (int i = 0; i < boneList.Count; i++)
        {
            if (i < ratioList.Count)
            {
                boneList[i].scaleX *= ratioList[i];
                boneList[i].scaleY *= ratioList[i];
            }
        }
    }

    /// <summary>
    /// The skin name is the text form of birdData.hairy, so that text must match a skin defined in
    /// the skeleton data.
    /// </summary>
    public void InitPetSkin(SkeletonAnimation playerAnim, BirdData birdData)
    {
        playerAnim.Skeleton.SetSkin(birdData.hairy.ToString());
    }

    /// <summary>
    /// Holds offsets from the setup pose, not absolute values, for the two ends that
    /// ChangePetParams blends between.
    /// </summary>
    public class BoneMinMaxParams
    {
        public float minLength;
        public float maxLength;

        public float minScaleX;
        public float maxScaleX;
        public float minScaleY;
        public float maxScaleY;

        public float minRotation;
        public float maxRotation;

        public Vector2 minXY;
        public Vector2 maxXY;
    }
}
