/*
 * Loads music and sound effects from Resources and plays them on AudioSources owned by the scene,
 * caching sound clips in static dictionaries that outlive any one instance. Sounds with variants
 * are stored as a prefix plus numeric suffixes: Start calls InitSounds, which builds the suffix
 * table and a flat list of file names; loadSounds then loads that list once, and
 * GetRandomSoundNameByKey picks one variant for playSound. Update restarts the game music whenever
 * the scene's music source has stopped while unmuted, and PlayGameMusic chooses one of two tracks
 * at random each time. The mute helpers set the mute flag on the scene's effect sources and on
 * each dog's "dogSound" child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace manager
{
    public class SoundManager : MonoBehaviour
    {
        private SoundManager()
        {
        }

        public static string BREED_START_SOUND = "breed-start-new";
        public static string BUTTON_SOUND = "button-new";
        public static string BUY_DECOR_SOUND = "buy-decor-new";
        public static string LEVEL_UP_SOUND = "levelup-dialog-new";
        public static string REWARD_DIALOG_SOUND = "reward-dialog-new";
        public static string ROOM_TRANSITION_SOUND = "room-transition-new";
        public static string SELL_DECOR_SOUND = "sell-decor-new";

        public static string COIN_CLAIM = "coin_claim";
        public static string FAIRY = "fairy";
        public static string FOOD = "food";
        public static string POWER = "power";

        public static string KITCHEN = "kitchen";
        public static string KITCHEN_ON = "kitchen_on";
        public static string KITCHEN_OFF = "kitchen_off";

        public static string FILL_FOOD = "fill_food_";
        public static string PICK_COINS = "pick_coins_";
        public static string MOVE_DECORATION = "move_decoration_";
        public static string PICK_ITEMS = "pick_items_";
        public static string CLICK_BUY = "click_buy_";
        public static string CLICK_BUY_PREMIUM = "click_buy_premium_";
        public static string CLICK_CONFIRM = "click_confirm_";
        public static string CLICK_ERROR = "click_error_";
        public static string CLICK_NORMAL = "click_normal_";
        public static string CLICK_SHOP = "click_shop_";

        private static string music_part1 = "Dogs Music part 1";
        private static string music_part2 = "Dogs Music part 2";

        private static SoundManager instance;

        private static Dictionary<string, AudioClip> musicMap = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Clip cache keyed by file name; being static, entries stay after ClearInstance and are
        /// reused by the next instance.
        /// </summary>
        private static Dictionary<string, AudioClip> soundMap = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Maps each variant prefix to its suffixes, so with PICK_COINS and suffix 3 the file name
        /// is "pick_coins_3".
        /// </summary>
        private static Dictionary<string, int[]> soundsDictionary = new Dictionary<string, int[]>();

        private static string musicPath = "Music/";
        private static string soundPath = "Sounds/";
        public AudioSource currentMusic;
        public AudioSource currentDialogMusic;
        private GameScene gameScene;
        /// <summary>
        /// Set by the first loadSounds call so later calls load nothing.
        /// </summary>
        private bool isLoaded;
        private List<string> preloadSounds = new List<string>();

        public int muteMuisc { get; set; }

        public int muteSound { get; set; }

        private string getMusicFilePath(string musicName)
        {
            return musicPath + musicName;
        }

        private string getSoundFilePath(string soundName)
        {
            return soundPath + soundName;
        }

        private void InitSounds()
        {
            // The table is static, so a new instance created after ClearInstance would otherwise
            // throw on the duplicate Add calls below.
            soundsDictionary.Clear();

            soundsDictionary.Add(FILL_FOOD, new int[] {1, 2});
            soundsDictionary.Add(PICK_COINS, new int[] {1, 2, 3, 4});
            soundsDictionary.Add(MOVE_DECORATION, new int[] {1});
            soundsDictionary.Add(PICK_ITEMS, new int[] {1, 2});
            soundsDictionary.Add(CLICK_BUY, new int[] {1});
            soundsDictionary.Add(CLICK_BUY_PREMIUM, new int[] {1});
            soundsDictionary.Add(CLICK_CONFIRM, new int[] {1});
            soundsDictionary.Add(CLICK_ERROR, new int[] {1});
            soundsDictionary.Add(CLICK_NORMAL, new int[] {1});
            soundsDictionary.Add(CLICK_SHOP, new int[] {1});

            // Flattens the table into file names to preload: 2 + 4 + 1 + 2 + six single entries
            // gives 15 names, such as "fill_food_1" and "fill_food_2".
            foreach (KeyValuePair<string, int[]> entry in soundsDictionary)
            {
                int[] values = entry.Value;
                for (int index = 0; index < values.Length; index++)
                {
                    preloadSounds.Add(entry.Key + values[index]);
                }
            }
        }

        public string GetRandomSoundNameByKey(string key)
        {
            string name = string.Empty;
            try
            {
                // Random.Range with int arguments excludes the upper bound, so for PICK_COINS the
                // position is 0 to 3 and the suffix is 1 to 4.
                int valueIndex = UnityEngine.Random.Range(0, soundsDictionary[key].Length);
                int index = soundsDictionary[key][valueIndex];
                name = key + index;
            }
            catch (Exception ex)
            {
                // A key not in the table throws here, and the method then returns the empty
                // string.
                Debug.Log(ex.Message + "\n" + ex.StackTrace);
            }

            return name;
        }

        /// <summary>
        /// Creates a new GameObject carrying the component when nothing is cached; it does not
        /// search the scene for an existing one.
        /// </summary>
        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }

        /// <summary>
        /// Lets the next getInstance call create a fresh object.
        /// </summary>
        public static void ClearInstance()
        {
            instance = null;
        }

        public void PlayGameMusic(AudioSource source)
        {
            // The previous source is stopped and its clip cleared before the new source is taken
            // over.
            if (currentMusic != null && currentMusic.clip != null)
            {
                currentMusic.Stop();
                currentMusic.clip = null;
            }

            if (source == null) return;

            currentMusic = source;

            AudioClip clip = null;

            // Random.Range(0, 2) returns 0 or 1, so each track has an even chance.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                clip = (AudioClip) Resources.Load(getMusicFilePath(music_part1));
            }
            else
            {
                clip = (AudioClip) Resources.Load(getMusicFilePath(music_part2));
            }
            // If the track fails to load, currentMusic keeps the new source but gets no clip.
            if (clip == null) return;

            currentMusic.clip = clip;

            // This only sets mute; with music switched on, an earlier mute is left as it is.
            if (PreferenceManager.getInstance().GetMusic() == 0)
            {
                currentMusic.mute = true;
            }

            currentMusic.Play();
        }

        public void PlayMusic(AudioSource source)
        {
            // When music is off in preferences, the game music in currentMusic is muted before the
            // given source starts.
            currentDialogMusic = source;

            if (PreferenceManager.getInstance().GetMusic() == 0)
            {
                currentMusic.mute = true;
            }
            currentDialogMusic.Play();
        }

        private void Start()
        {
            gameScene = GameScene.instance;
            InitSounds();
        }

        private void Update()
        {
            // A track that ends stops the source, so this starts a new random track. Because
            // PlayGameMusic mutes the source when music is off, the mute check then stops this
            // restart.
            if (gameScene != null && !gameScene.musicSource.isPlaying && !gameScene.musicSource.mute)
            {
                PlayGameMusic(gameScene.musicSource);
            }
        }

        public void playSound(string soundName, AudioSource source, bool flag = false)
        {
            try
            {
                // Returns before any cache lookup or load when there is no source.
                if (source == null) return;

                AudioClip clip;

                // TryGetValue leaves clip null for an unknown name, which falls through to the
                // Resources load.
                soundMap.TryGetValue(soundName, out clip);
                if (clip == null)
                {
                    clip = (AudioClip) Resources.Load(getSoundFilePath(soundName));
                    if (clip == null)
                    {
                        return;
                    }
                    soundMap[soundName] = clip;
                }

                // With sounds off in preferences, all effect sources are muted, but the clip is
                // still played on the given source.
                if (PreferenceManager.getInstance().GetSound() == 0)
                {
                    MuteSounds();
                }

                // The loop flag and clip are stored on the source, while PlayOneShot plays the
                // clip once.
                source.loop = flag;
                source.clip = clip;
                source.PlayOneShot(clip);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "\n" + e.StackTrace);
            }
        }

        public void loadSounds()
        {
            // If this runs before Start has called InitSounds, the list is empty and isLoaded is
            // still set, so no preload happens on later calls.
            if (!isLoaded)
            {
                for (int soundNameIndex = 0; soundNameIndex < preloadSounds.Count; soundNameIndex++)
                {
                    var clip = (AudioClip) Resources.Load(getSoundFilePath(preloadSounds[soundNameIndex]));
                    // A name playSound already cached is overwritten, and a missing clip is
                    // stored as null, which playSound then reloads.
                    soundMap[preloadSounds[soundNameIndex]] = clip;
                }
                isLoaded = true;
            }
        }

        public void MuteSounds()
        {
            // GameScene.instance is read again because this may be called before Start has stored
            // it.
            gameScene = GameScene.instance;

            gameScene.clickSoundSource.mute = true;
            gameScene.cleanSoundSource.mute = true;
            gameScene.eggHatchSoundSource.mute = true;
            gameScene.wheelSource.mute = true;
            MuteDogSound(true);
        }

        public void UnMuteSounds()
        {
            gameScene = GameScene.instance;

            gameScene.clickSoundSource.mute = false;
            gameScene.cleanSoundSource.mute = false;
            gameScene.eggHatchSoundSource.mute = false;
            gameScene.wheelSource.mute = false;
            MuteDogSound(false);
        }

        public void MuteDogSound(bool muteFlag)
        {
            Transform dogSound;
            for (int i = 0; i < DataManager.GetInstanse().birdObjects.Count; i++)
            {
                // Only bird objects with a DogAI are checked, and only when they have a child
                // named "dogSound".
                if (DataManager.GetInstanse().birdObjects[i].GetComponent<DogAI>() != null)
                {
                    dogSound = DataManager.GetInstanse().birdObjects[i].transform.Find("dogSound");
                    if (dogSound != null)
                    {
                        dogSound.GetComponent<AudioSource>().mute = muteFlag;
                    }
                }
            }
        }
    }
}
