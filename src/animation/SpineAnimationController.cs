/*
 * Spine skeletal animation component for a character. Init builds atlas and skeleton assets from
 * files in a folder, attaches a SkeletonAnimation and sets a 0.3 second crossfade between every
 * pair of animations. gotoAndPlay switches the looping animation on track 0, and Flip and flipY
 * mirror the character through the transform's scale. GetData falls back to the DogAI data on the
 * same object.
 */
using System.IO;
using loader;
using Spine;
using UnityEngine;

namespace animation
{
	public class SpineAnimationController : BaseAnimation
    {
        public static readonly int BACKGROUND_WIDTH = 1920;
        public static readonly int BACKGROUND_HEIGHT = 1080;
        public static float FRAMES_PER_SECOND = 0.01F;

        public AtlasAsset atlasData;
		public SkeletonDataAsset playerData;
		public SkeletonAnimation playerAnim;
        protected float framesPerSecond = 0.04f;

        
        protected float frameTimeCounter;
        protected bool isLogSent = false;

        public bool isAnimPlay { get; set; }

        public bool isFlipped { get; set; }

        public float pauseSeconds { get; set; }

        public data.BirdData birdData;

        public bool IsTouchDown { get; set; }

        public virtual void OnTouchDown()
        {
            IsTouchDown = true;
        }

        public virtual void OnTouchDrag()
        {
        }

        public virtual void OnTouchUp()
        {
            IsTouchDown = false;
        }

        public void initSettings()
        {
            isFlipped = false;
            BoxCollider2D collider = base.gameObject.AddComponent<BoxCollider2D>();
            // The 2D collider is added with zero size.
            collider.size = Vector2.zero;
        }


        public override data.GlobalData GetData()
        {
            // The data is fetched from a DogAI component on the same GameObject and cached until
            // it becomes null again.
            if (birdData == null)
            {
                birdData = base.gameObject.GetComponent<DogAI>().dogData;
            }
            return birdData;
        }

        public virtual float getX()
        {
            return base.transform.position.x;
        }

        public virtual float getY()
        {
            return base.transform.position.y;
        }

        public float getDeltaY(texturePacker.AtlasRegion region)
        {
            return (region.originalWH.y - region.offset.y - region.packedWH.y) * base.transform.localScale.y;
        }

        //Unity Callbacks
        public virtual void Start()
        {

        }

        public virtual void Update()
        {
            if (isAnimPlay)
            {
                if (pauseSeconds > 0)
                {
                    pauseSeconds -= Time.deltaTime;
                }
                else
                {
                    pauseSeconds = 0;
                    frameTimeCounter += Time.deltaTime;
                    // Only the timer advances here; the Spine component plays its own frames.
                    if (frameTimeCounter > framesPerSecond)
                    {
                        frameTimeCounter = 0;
                    }
                }
            }
        }

        public virtual void Flip(bool isFlip)
        {
            // The x scale is negated rather than set, so only a change of state may act.
            if (isFlip == isFlipped)
                return;
            isFlipped = isFlip;
            Vector3 temp = base.transform.localScale;
            temp.x *= -1;
            base.transform.localScale = temp;
        }

        public void flipY(bool isFlip)
        {
            Vector3 temp = base.transform.localScale;
            // The flag sets the sign of the y scale and keeps its magnitude, so repeated calls
            // give the same result; a y scale of 2 flipped becomes -2.
            temp.y = isFlip ? -Mathf.Abs(temp.y) : Mathf.Abs(temp.y);
            base.transform.localScale = temp;
        }

        public void gotoAndStop()
        {
            // Selects the animation named random through the AnimationName property and clears the
            // play flag.
            playerAnim.AnimationName = "random";
            isAnimPlay = false;
        }
        public void gotoAndPlay(string animName)
        {
            // Track 0 is set to loop the new animation first. The mix is then set using the
            // previous name still held in AnimationName, the skeleton returns to its setup pose,
            // and only after that is AnimationName updated.
            playerAnim.state.SetAnimation(0, animName, true);
            playerAnim.skeletonDataAsset.GetAnimationStateData().SetMix(playerAnim.AnimationName, animName, 0.3f);
			playerAnim.Skeleton.SetToSetupPose();
			playerAnim.AnimationName = animName;
            isAnimPlay = true;
        }

        public void gotoAndPlay(string animName, float delay)
        {
            // The second argument becomes the track entry's timeScale, so it scales playback
            // speed: 2 plays twice as fast and 0.5 half as fast.
            playerAnim.state.SetAnimation(0, animName, true).timeScale = delay;
            isAnimPlay = true;
        }
        public void play()
        {
            isAnimPlay = true;
        }

        public void stop()
        {
            isAnimPlay = false;
        }

        public void pause(float seconsds)
        {
            pauseSeconds = seconsds;
        }

        public void SetAnimationRateInSeconds(float animationRateInSeconds)
        {
            framesPerSecond = animationRateInSeconds;
        }

        /// <summary>
        /// Expects the folder to hold skeleton.atlas.txt, skeleton.json and skeleton.png; each text
        /// file is read twice, once as text and once as bytes.
        /// </summary>
        public virtual void Init(string path)
        {
			atlasData = ScriptableObject.CreateInstance<AtlasAsset>();
			playerData = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			atlasData.atlasFile = new MyTextAsset();
			atlasData.atlasFile.text = File.ReadAllText(path + @"/skeleton.atlas.txt");
			atlasData.atlasFile.bytes = File.ReadAllBytes(path + @"/skeleton.atlas.txt"); 
			atlasData.atlasFile.name = "skeleton.atlas";
			atlasData.materials = DataLoader.getInstance().GetMaterialByTexturePath(path + @"/skeleton.png", false);
			playerData.atlasAssets = new AtlasAsset[1];
			playerData.atlasAssets[0] = atlasData;

			playerData.skeletonJSON = new MyTextAsset();
			playerData.skeletonJSON.text = File.ReadAllText(path + @"/skeleton.json");
			playerData.skeletonJSON.bytes = File.ReadAllBytes(path + @"/skeleton.json");
			playerData.skeletonJSON.name = "skeleton";
			playerAnim = gameObject.AddComponent<SkeletonAnimation>();
			playerAnim.skeletonDataAsset = playerData;
			// The assets are reset after being attached so their cached data is cleared, and a
			// fresh AnimationState is then built from the state data before Initialize.
			playerAnim.skeletonDataAsset.atlasAssets[0].Reset();
			playerAnim.skeletonDataAsset.Reset();
			playerAnim.state = new Spine.AnimationState(playerAnim.skeletonDataAsset.GetAnimationStateData());
			playerAnim.calculateNormals = true;
			playerAnim.loop = true;
			playerAnim.Initialize(false);
			// SetMix reads the loaded skeleton data, so it must follow Initialize.
			SetMix();
        }

	    private void SetMix()
	    {
		    var animations = playerAnim.skeleton.data.Animations;
		    float mixDuration = 0.3f;
		    // Each unordered pair is visited once and given mixes in both directions; 4 animations
		    // give 6 pairs and 12 mixes.
		    for (int i = 0; i < animations.Count - 1; i++)
		    {
			    var animation1 = animations.Items[i];
			    for (int j = i + 1; j < animations.Count; j++)
			    {
				    var animation2 = animations.Items[j];
				    playerAnim.skeletonDataAsset.GetAnimationStateData().SetMix(animation1.Name, animation2.Name, mixDuration);
				    playerAnim.skeletonDataAsset.GetAnimationStateData().SetMix(animation2.Name, animation1.Name, mixDuration);
				}
			}
		}
    }
}
