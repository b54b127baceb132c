/*
 * Drives a timed producer item that is open, ready to claim, while expireTime is positive and
 * claimTime is 0. In the home view, Interact reports expiry when expireTime is 0 and shows the
 * producer dialog while claimTime runs. Otherwise it claims: it closes the item, fires the claim
 * action, sets claimTime from the configured produce time and sends the claim request. Update
 * reopens the item and hides the dialog once claimTime is back to 0.
 */
using System.Collections.Generic;
using manager;
using UnityEngine;

namespace item
{
    public class ProducerItem : ItemController
    {
        public static readonly string TAG_KEYFRAME_ATTRIBUTE_START = "start";
        public static readonly string TAG_KEYFRAME_ATTRIBUTE_END = "end";
        public static readonly string TAG_KEYFRAME_ATTRIBUTE_LOOP = "loop";

        private const float PASSIVE_BREATH_RATE = 1 / 18f;

        protected IDictionary<string, int> keyFramesAttributes = new Dictionary<string, int>();

        private bool IsOpen { get; set; }

        public override void initItemSettings()
        {
            base.initItemSettings();
            if (itemData.expireTime > 0)
            {
                if (itemData.claimTime == 0)
                {
                    IsOpen = true;
                }
            }
        }
        
        public override void Interact()
        {
            if (util.Global.currentViewMode == util.Global.ViewModes.home)
            {
                if (itemData.expireTime == 0)
                {
                    util.Util.ShowToastMassage("Your Magic Box has expired. Buy a new one!", Color.white, util.UtilConstants.TOAST_TIME);
                }else if (itemData.claimTime > 0)
                {
                    manager.DialogManager.GetInstance().ShowProducerItemDialog(this);
                }
                else
                {
                    IsOpen = false;
                    ActionManager.getInstanse()
                        .DoAction(ActionManager.Actions.ACTION_CLAIM_PEARL, gameObject,true);
                    // claimTime is set locally before the request is sent, so a second tap shows
                    // the dialog instead of claiming again.
                    itemData.claimTime = DataManager.GetInstanse().userData.configData.oysterProduceTime;

                    HttpClientManager.RequestObject requestObject = new HttpClientManager.RequestObject();
                    HttpClientManager.getInstance()
                        .ClaimPearl(itemData.userItemId, requestObject);
                }
            }
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update()
        {
            base.Update();

            if (itemData.expireTime > 0)
            {
                // Only the change from closed to open hides the dialog, so it is not hidden every
                // frame.
                if (!IsOpen && itemData.claimTime == 0)
                {
                    IsOpen = true;
                    manager.DialogManager.GetInstance().HideProducerItemDialog();
                }
            }
        }
    }
}
