/*
 * Frame-by-frame sprite animation over a list of atlas regions. initSettings selects the first
 * region, adds a box collider sized to its sprite and creates a child object with a
 * SpriteRenderer; Update draws through that renderer and child whenever a region is set. Each
 * Update runs any pause countdown, advances the frame after enough elapsed time, fires any key
 * frame registered at the current index, and then places the child so each trimmed region lines up
 * with the first one. The touch handlers change IsTouchDown only when the InputController allows
 * world touches.
 */
using UnityEngine;
using System.Collections.Generic;
using texturePacker;

namespace animation
{

    public class AnimationController : BaseAnimation
    {
        protected GameObject childObject;
        protected AtlasRegion prevRegion;
        protected SpriteRenderer sRenderer;
        /// <summary>
        /// Used as seconds per frame: Update advances once the accumulated delta time exceeds it,
        /// so 0.04 gives about 25 frames a second.
        /// </summary>
        protected float framesPerSecond = 0.04f;
        public SpriteRenderer spriteRenderer
        {
            get { return sRenderer; }
        }
        protected float frameTimeCounter;
        protected bool isLogSent = false;
        private float timee;

        public IList<AtlasRegion> spriteRegions { get; set; }

        public int curFrameIndex { get; set; }


        public bool isAnimPlay { get; set; }

        public bool isFlipped { get; set; }

        public float pauseSeconds { get; set; }

        private Dictionary<int, KeyFrame> keyFramesList = new Dictionary<int, KeyFrame>();

        public bool IsTouchDown { get; set; }

        /// <summary>
        /// Each handler returns false and leaves IsTouchDown unchanged when world touches are
        /// refused; drag passes true to AllowWorldTouch, while down and up pass false.
        /// </summary>
        public bool MouseDown()
        {
            if (!InputController.GetInstance().AllowWorldTouch(false))
                return false;
            IsTouchDown = true;
            return true;
        }

        public bool MouseDrag()
        {
            if (!InputController.GetInstance().AllowWorldTouch(true))
                return false;
            return true;
        }

        public bool MouseUp()
        {
            if (!InputController.GetInstance().AllowWorldTouch(false))
                return false;
            IsTouchDown = false;
            return true;
        }

        public void initSettings()
        {
            // With no regions the method returns before the collider, child and renderer are
            // created.
            if (spriteRegions.Count == 0)
                return;
            isFlipped = false;
            curFrameIndex = 0;
            curRegion = spriteRegions[curFrameIndex];
            BoxCollider collider = base.gameObject.AddComponent<BoxCollider>();
            collider.size = curRegion.sprite.bounds.size;
            childObject = new GameObject();
            childObject.transform.position = base.gameObject.transform.position;
            childObject.transform.parent = base.gameObject.transform;
            sRenderer = childObject.AddComponent<SpriteRenderer>();
        }

        public virtual float getX()
        {
            return base.transform.position.x - curRegion.packedWH.x / 2;
        }

        public virtual float getY()
        {
            return base.transform.position.y - curRegion.packedWH.y / 2;
        }



        public float getDeltaY()
        {
            // Height left in the untrimmed frame after the offset and packed height, times the y
            // scale; for example, original height 100, offset y 10 and packed height 60 give 30 at
            // scale 1.
            return (spriteRegions[curFrameIndex].originalWH.y - spriteRegions[curFrameIndex].offset.y - spriteRegions[curFrameIndex].packedWH.y) * base.transform.localScale.y;
        }
        public float getDelataX()
        {
            return (spriteRegions[curFrameIndex].offset.x) * base.transform.localScale.y;
        }

        public float getDeltaY(AtlasRegion region)
        {
            return (region.originalWH.y - region.offset.y - region.packedWH.y) * base.transform.localScale.y;
        }

        public float getWidth()
        {
            return curRegion.packedWH.x;
        }

        public float getHeight()
        {
            return curRegion.packedWH.y;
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
                    // At 60 updates a second each delta is about 0.0167, so with 0.04 the counter
                    // passes on the third update. The counter is then set to zero rather than
                    // reduced, so leftover time is dropped.
                    if (frameTimeCounter > framesPerSecond)
                    {
                        frameTimeCounter = 0;

                        // A key frame at the current index fires its start listeners before the
                        // index moves. A listener may jump, stop or pause, and the automatic
                        // advance happens only if the index, play flag and zero pause all survive
                        // the call.
                        if (keyFramesList.ContainsKey(curFrameIndex))
                        {
                            int curIndex = curFrameIndex;
                            KeyFrame mKeyFrame = keyFramesList[curFrameIndex];
                            mKeyFrame.onStartAnimation(this, mKeyFrame);
                            if (curFrameIndex == curIndex && isAnimPlay && pauseSeconds == 0)
                            {
                                curFrameIndex = (curFrameIndex + 1);
                                // Modulo wraps the last frame back to the first so the animation
                                // loops; with 10 regions, index 9 becomes 0.
                                curFrameIndex = curFrameIndex % spriteRegions.Count;
                                curRegion = spriteRegions[curFrameIndex];
                            }
                        }
                        else if (spriteRegions.Count > 0)
                        {
                            curFrameIndex = (curFrameIndex + 1);
                            curFrameIndex = curFrameIndex % spriteRegions.Count;
                            curRegion = spriteRegions[curFrameIndex];
                        }
                    }
                }
            }
            if (curRegion != null)
            {
                timee += Time.deltaTime;

                // Drawing runs even while stopped or paused, so a region chosen by gotoAndStop or
                // nextFrame shows on the next update.
                sRenderer.sprite = curRegion.sprite;
                // The child is reset to the parent's origin, keeping its depth, and then moved by
                // this region's half size and offsets and back by the first region's. Every frame
                // is therefore placed relative to frame 0, and the offsets do not pile up between
                // updates.
                childObject.transform.localPosition = new Vector3(0, 0, childObject.transform.localPosition.z);

                //bottom left corner position
                childObject.transform.Translate(new Vector3(curRegion.packedWH.x / 2 + curRegion.offset.x, curRegion.packedWH.y / 2 + getDeltaY(curRegion)));
                //bottom left corner position
                childObject.transform.Translate(new Vector3(-spriteRegions[0].packedWH.x / 2 - spriteRegions[0].offset.x, -spriteRegions[0].packedWH.y / 2 - getDeltaY(spriteRegions[0])));
                prevRegion = curRegion;
            }
        }





        protected virtual bool CheckForAdjust()
        {
            return prevRegion != null && !prevRegion.Equals(curRegion);
        }

        public void setCurRegion()
        {
            // Clamps rather than wraps: with 10 regions, -2 becomes 0 and 12 becomes 9.
            if (curFrameIndex < 0)
                curFrameIndex = 0;
            if (curFrameIndex > spriteRegions.Count - 1)
                curFrameIndex = spriteRegions.Count - 1;
            curRegion = spriteRegions[curFrameIndex];
        }

        public virtual void flip(bool isFlip)
        {
            // Because the x scale is negated rather than set, a repeated call with the same value
            // would otherwise undo the flip.
            if (isFlip == isFlipped)
                return;
            isFlipped = isFlip;
            for (int i = 0; i < spriteRegions.Count; i++)
            {
                spriteRegions[i].flip(true);
            }
            Vector3 temp = base.transform.localScale;
            temp.x *= -1;
            base.transform.localScale = temp;
        }

        public void flipY(bool isFlip)
        {
            // Unlike flip, this has no state check; it passes the flag to each region and leaves
            // the transform scale unchanged.
            for (int i = 0; i < spriteRegions.Count; i++)
            {
                spriteRegions[i].flip(false, isFlip);
            }
        }

        public void removeKeyFrame(KeyFrame keyFrame)
        {
            keyFramesList.Remove(keyFrame.mIndex);
        }

        public void addKeyFrame(KeyFrame keyFrame)
        {
            try
            {
                // A key frame already at the same index is replaced, so the last one added wins.
                if (!keyFramesList.ContainsKey(keyFrame.mIndex))
                {
                    keyFramesList.Add(keyFrame.mIndex, keyFrame);
                }
                else
                {
                    keyFramesList.Remove(keyFrame.mIndex);
                    keyFramesList.Add(keyFrame.mIndex, keyFrame);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("addkeyframe exception = " + e.Message);
            }
        }

        public void addKeyFrames(IList<KeyFrame> keyFrames)
        {
            for (int i = 0; i < keyFrames.Count; i++)
            {
                // This bulk version calls Add directly, so an index that is already present throws
                // an ArgumentException.
                keyFramesList.Add(keyFrames[i].mIndex, keyFrames[i]);
            }
        }

        public void gotoAndStop(int frameIndex)
        {
            // The index is used as given, without wrapping or clamping, so it must be valid for
            // spriteRegions.
            curFrameIndex = frameIndex;
            curRegion = spriteRegions[curFrameIndex];
            isAnimPlay = false;
        }
        public void gotoAndPlay(int frameIndex)
        {
            curFrameIndex = frameIndex;
            curRegion = spriteRegions[curFrameIndex];
            isAnimPlay = true;
        }
        public void nextFrame()
        {
            curFrameIndex = (curFrameIndex + 1);
            curFrameIndex = curFrameIndex % spriteRegions.Count;
            curRegion = spriteRegions[curFrameIndex];
        }
        public void prevFrame()
        {
            // Stepping back from frame 0 wraps to the last frame.
            if (curFrameIndex == 0)
                curFrameIndex = spriteRegions.Count - 1;
            else
                curFrameIndex--;
            curRegion = spriteRegions[curFrameIndex];
        }
        public void play()
        {
            isAnimPlay = true;
        }
        public void stop()
        {
            isAnimPlay = false;
        }

        /// <summary>
        /// Update counts this down before any frame advances, so a key-frame listener can call it
        /// to hold the current frame.
        /// </summary>
        public void pause(float seconsds)
        {
            pauseSeconds = seconsds;
        }

        public void SetAnimationRateInSeconds(float animationRateInSeconds)
        {
            framesPerSecond = animationRateInSeconds;
        }

        public class KeyFrame
        {
            public int mIndex;
            public string mFrameName;
            public FrameSettings frameSettings;

            /// <summary>
            /// Both listeners are subscribed to the events; a null listener adds nothing, and the
            /// matching on-method then does nothing.
            /// </summary>
            public KeyFrame(int pIndex, string pFrameName, AnimationListener pOnStartAnimation, AnimationListener pOnCompleteAnimation)
            {
                this.mIndex = pIndex;
                this.mFrameName = pFrameName;
                this.startAnimation += pOnStartAnimation;
                this.completeAnimation += pOnCompleteAnimation;
            }

            public event AnimationListener startAnimation;
            public event AnimationListener completeAnimation;

            public void onStartAnimation(AnimationController pActor, KeyFrame pFrame)
            {
                if (startAnimation != null)
                    startAnimation(pActor, pFrame);
            }

            public void onCompleteAnimation(AnimationController pActor, KeyFrame pFrame)
            {
                if (completeAnimation != null)
                    completeAnimation(pActor, pFrame);
            }
        }

        public class FrameSettings
        {
            public KeyFrame loopKeyFrame;
            public float delayValue;
        }
    }
}
