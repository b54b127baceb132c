/*
 * A singleton around the Vungle plugin: InitVungle starts the plugin and hooks its events,
 * ShowAdVideo plays an incentivized video, and each ended ad credits the configured number of
 * feathers through ActionManager.
 */
using data;
using System.Collections.Generic;
using UnityEngine;

namespace manager
{
    public class VungleAdManager
    {

        readonly string ANDROID_APP_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
        public bool isAdAvailable { get; set; }

        static VungleAdManager instanse;
        public static VungleAdManager GetInstanse() {
            if (instanse == null)
            {
                instanse = new VungleAdManager();
            }
            return instanse;
        }

        private VungleAdManager() {
        }

        Dictionary<string, object> adParams = new Dictionary<string, object>();

        public void InitVungle() {
            Vungle.init(ANDROID_APP_ID, "Test_iOS", string.Empty);

            // Dictionary.Add throws on a repeated key, so a second InitVungle call throws here,
            // after the plugin has been initialized again but before the handlers are hooked a
            // second time.
            adParams.Add("incentivized", "YES");

            Vungle.onAdEndedEvent += () =>
            {
                // Runs on every ad-ended event and grants adRewardFeathers from the user's config
                // data.
                ActionManager.getInstanse().DoAction(ActionManager.Actions.ACTION_ADD_FEATHER, DataManager.GetInstanse().userData.configData.adRewardFeathers,false);
            };

            Vungle.adPlayableEvent += (bool isAdAvailable) =>
            {
                // Copies the plugin's playable state into isAdAvailable, which callers can check
                // before calling ShowAdVideo.
                this.isAdAvailable = isAdAvailable;
            };
        }

        public void ShowAdVideo() {
            Vungle.playAdWithOptions(adParams);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                Vungle.onPause();
            else
                Vungle.onResume();
        }
    }
}
