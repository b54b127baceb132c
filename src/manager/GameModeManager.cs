/*
 * Holds one object per game mode and tracks the active one through the static
 * GameMode.curGameMode, along with a close-up camera flag. Init must run before the other members,
 * because it stores the scene and creates the modes. The Set and Start methods call StartMode on a
 * mode, and the Is methods compare curGameMode by reference with the stored objects.
 */
using UnityEngine;

namespace manager
{
    public class GameModeManager
    {
        public InteractionMode interactionMode;
        public DecorationMode decorationMode;
        public BirthMode birthMode;
        public BreedMode breedMode;
        public UpMode upMode;

        /// <summary>
        /// False when no mode is current, otherwise the current mode's own setting.
        /// </summary>
        public bool blockDialogs
        {
            get
            {
                if (GameMode.curGameMode == null) return false;
                return GameMode.curGameMode.blockDialogs;
            }
        }

        /// <summary>
        /// Kept separately from the mode, since a close-up can run inside any mode.
        /// </summary>
        private bool isCloseUpView = false;
        private GameScene scene;

        public GameModeManager()
        {

        }

        private static GameModeManager gameModeInstance;
        public static GameModeManager instance
        {
            get
            {
                if (gameModeInstance == null)
                {
                    gameModeInstance = new GameModeManager();
                }
                return gameModeInstance;
            }
        }
        public static void ClearInstance()
        {
            gameModeInstance = null;
        }
        /// <summary>
        /// Interaction mode becomes current by direct assignment; its StartMode is not called here.
        /// </summary>
        public void Init(GameScene gameScene)
        {
            this.scene = gameScene;

            GameMode.curGameMode = interactionMode = new InteractionMode(gameScene);
            decorationMode = new DecorationMode(gameScene);
            birthMode = new BirthMode(gameScene);
            breedMode = new BreedMode(gameScene);
            upMode = new UpMode(gameScene);
        }

        /// <summary>
        /// The first call starts the close-up and notifies the current mode. Later calls made
        /// during a close-up only retarget the camera, and only when the target changes.
        /// </summary>
        public void StartCloseUpView(Transform target, bool gotoFace = false)
        {
            if (!isCloseUpView)
            {
                isCloseUpView = true;
                GameMode.curGameMode.CloseUpStarted();
                scene.CloseUp();
                scene.lookAtCam.SetPlayer(target, gotoFace);
            }
            else if (target != scene.lookAtCam.player)
            {
                scene.lookAtCam.SetPlayer(target, gotoFace);
            }
        }
        /// <summary>
        /// Clears the flag and notifies the current mode even when no close-up was active.
        /// </summary>
        public void EndCloseUpView()
        {
            isCloseUpView = false;
            GameMode.curGameMode.CloseUpEnded();

            scene.CloseUpEnd();
        }

        /// <summary>
        /// Starts birth mode before the close-up, so CloseUpStarted goes to whatever mode is
        /// current after StartMode.
        /// </summary>
        public void SetBirthMode(Transform target, bool gotoFace)
        {
            birthMode.StartMode();
            StartCloseUpView(target, gotoFace);
        }

        public void SetDecorMode()
        {
            decorationMode.StartMode();
        }

        public void SetBreedMode()
        {
            breedMode.StartMode();
        }

        /// <summary>
        /// Times SetButtonsView and logs the elapsed milliseconds.
        /// </summary>
        public void SetInteractionMode()
        {
            this.interactionMode.StartMode();
            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();
            this.scene.SetButtonsView();
            watch.Stop();
            double time = watch.Elapsed.TotalMilliseconds;
            Debug.Log("=======exit decor mode " + time);
        }

        public void StartCameraUpMode()
        {
            upMode.StartMode();
        }

        public bool IsCameraUpMode()
        {
            return GameMode.curGameMode == upMode;
        }

        public bool IsCloseUpView()
        {
            return isCloseUpView;
        }
        public bool IsBirthMode()
        {
            return GameMode.curGameMode == birthMode;
        }
        public bool IsDecorMode()
        {
            return GameMode.curGameMode == decorationMode;
        }
        public bool IsBreedMode()
        {
            return GameMode.curGameMode == breedMode;
        }
        public bool IsInteractionMode()
        {
            return GameMode.curGameMode == interactionMode;
        }

    }
}
