/*
 * Wraps the Vungle SDK as an Advert. Init runs once per instance, starting the SDK and forwarding
 * its started, cached and finished events to the base Fire methods. Show plays an ad with the
 * incentivized option set.
 */
using UnityEngine;
using System.Collections.Generic;

public class VungleAdvert : Advert {
    private readonly string APP_ID = "YOUR_VUNGLE_APP_ID";

    public VungleAdvert(VideoAdData data,int count) {
        this.adData = data;
        this.curCount = count;
    }

    private Dictionary<string,object> adParams = new Dictionary<string, object>();

    public override void Init() {
        if (initStarted) {
            return;
        }
        // The flag stops a second Init from adding the options entry and event handlers again.
        initStarted = true;
        Vungle.init (APP_ID, string.Empty, string.Empty );
        adParams.Add ("incentivized", "YES");

        Vungle.onAdStartedEvent += () => {
            this.FireStartedEvent ();
        };

        Vungle.onCachedAdAvailableEvent += () => {
            this.FireCachedEvent (true);
        };

        Vungle.onAdFinishedEvent += (AdFinishedEventArgs args) => {
            // Completion fires only for fully watched views; an unfinished view raises nothing.
            if (args.IsCompletedView) {
                this.FireCompleteEvent ();
            }

        };
    }

    public override bool IsReady () {
        return Vungle.isAdvertAvailable () ;
    }

    public override void Show () {
        Vungle.playAdWithOptions (adParams);
    }
}
