/*
 * Orders game dialogs: a dialog is either shown at once or placed in a linked-list queue, whose
 * head Update shows whenever the queue is free and GameModeManager isn't blocking dialogs. A shown
 * head entry stays in the queue until unblockNextDialog sees that dialog close. Every add or
 * remove rewrites the persisted rewards list from the entries' reward data. The flags
 * nextFromQueue and unBlockQueue together decide when the queue may move on: forced dialogs hold
 * it until they close, and sub-dialogs hold it until the dialog under them closes too.
 */
using System.Collections.Generic;
using System.Text;
using data;
using UnityEngine;
using System;

namespace manager
{
    public class DialogQueueManager : MonoBehaviour
    {

        /// <summary>
        /// Created in Start, so PrepareDialog and unblockNextDialog need Start to have run.
        /// </summary>
        private LinkedList<QueueData> dialogQueue;
        private Dialog currentDialog;
        public static DialogQueueManager instance;
        /// <summary>
        /// True when the queue may show its head on the next Update; it starts true so queued
        /// dialogs appear without a prior close.
        /// </summary>
        private bool nextFromQueue = true;
        private bool unBlockQueue = true;


        private DialogQueueManager()
        {
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A second instance removes only its component, leaving the first as the shared
                // instance.
                Destroy(this);
            }
        }

        /// <summary>
        /// Called when a dialog closes. A sub-dialog's close only clears the unBlockQueue flag, so
        /// the dialog beneath it keeps blocking the queue; only a normal close lets Update show the
        /// next entry. The head entry is removed in both cases when it is the closing dialog's.
        /// </summary>
        public void unblockNextDialog(Dialog dialog)
        {
            if (dialogQueue.First != null && dialogQueue.First.Value.dialog == dialog)
            {
                RemoveDialogFirst();
            }
            if (!unBlockQueue) 
            {
                unBlockQueue = true;
            } 
            else
            {
                nextFromQueue = true;
            }

        }

        public void PrepareDialog(Dialog dialog, string dialogMode, List<RewardData> dialogData = null, bool giveRewards = true)
        {
            // Allowed modes are filled lazily on first use of each dialog.
            if (dialog.GetDialogModes().Count == 0)
            {
                dialog.InitDialogMode();
            }

            // A mode the dialog doesn't list is only logged; nothing is shown or queued.
            if (dialog.GetDialogModes().Contains(dialogMode))
            {

                if (dialogMode.Equals(Dialog.MODE_TYPE_QUEUE_FIRST))
                {
                    AddDialogFirst(dialog, dialogData, giveRewards);
                }
                else if (dialogMode.Equals(Dialog.MODE_TYPE_QUEUE_LAST))
                {
                    AddDialogLast(dialog, dialogData, giveRewards);
                }
                else if (dialogMode.Equals(Dialog.MODE_TYPE_FORCE_SHOW))
                {
                    // Showing now stops Update from opening a queued dialog on top until this one
                    // closes.
                    nextFromQueue = false;
                    ForceShow(dialog, dialogData, giveRewards);
                }
                else if (dialogMode.Equals(Dialog.MODE_TYPE_SUB_DIALOG))
                {
                    nextFromQueue = false;
                    unBlockQueue = false;
                    ForceShow(dialog, dialogData, giveRewards);
                }
            }
            else
            {
                Debug.LogError("----Your dialog cant be this type. Please check Dialog Types " + dialogMode);
            }

        }

        private void ForceShow(Dialog dialog, List<RewardData> dialogData = null, bool giveRewards = true)
        {
            dialog.Show();
            currentDialog = dialog;
            // Rewards are granted here when the dialog grants them at once. Otherwise the dialog
            // and its rewards go to the head of the queue, so they are saved with the rewards list
            // and dropped when unblockNextDialog sees this dialog close.
            if (dialogData != null)
            {
                dialog.InitRewardView(dialogData);
                if (giveRewards && dialog.instantlyGiveReward)
                {
                    RewardManager.GetInstance().AddAllRewards(dialogData);
                }
                else
                {
                    AddDialogFirst(dialog, dialogData, giveRewards);
                }
            }
        }

        private void ShowNextDialog()
        {
            if (dialogQueue.First != null)
            {

                QueueData queueData = dialogQueue.First.Value;


                // The entry isn't removed here; it stays at the head while shown.
                queueData.dialog.Show();
                currentDialog = queueData.dialog;
                if (queueData.dialogData != null)
                {

                    queueData.dialog.InitRewardView(queueData.dialogData);
                    // Same reward rule as ForceShow, except no queue entry is added, because the
                    // shown dialog is already the head.
                    if (queueData.giveRewards && queueData.dialog.instantlyGiveReward)
                    {
                        RewardManager.GetInstance().AddAllRewards(queueData.dialogData);
                    }
                }
            }
        }

        private void RemoveCurrontDialog(LinkedListNode<QueueData> firstDialog)
        {
            if (firstDialog.List != null)
            {
                dialogQueue.Remove(firstDialog);
            }
        }

        private void RemoveDialogFirst()
        {
            if (dialogQueue.First != null && dialogQueue.First.List != null)
            {
                dialogQueue.RemoveFirst();

                ConvertDataToStringAndSave();
            }
        }

        private void RemoveDialogLast()
        {
            if (dialogQueue.Last != null && dialogQueue.Last.List != null)
            {
                dialogQueue.RemoveLast();

                ConvertDataToStringAndSave();
            }
        }

        private void AddDialogFirst(Dialog dialog, List<RewardData> dialogData = null, bool giveRewards = true)
        {
            QueueData queueData = new QueueData(dialog, dialogData, giveRewards);
            dialogQueue.AddFirst(queueData);

            ConvertDataToStringAndSave();
        }

        private void AddDialogLast(Dialog dialog, List<RewardData> dialogData = null, bool giveRewards = true)
        {
            QueueData queueData = new QueueData(dialog, dialogData, giveRewards);
            dialogQueue.AddLast(queueData);

            ConvertDataToStringAndSave();
        }

        // Use this for initialization
        void Start()
        {
            dialogQueue = new LinkedList<QueueData>();
        }

        // Update is called once per frame
        public void Update()
        {
            // nextFromQueue is cleared before showing, so only one head is shown per release of
            // the queue.
            if (nextFromQueue && dialogQueue.Count > 0 && CheckGameMode())
            {
                nextFromQueue = false;
                ShowNextDialog();
            }
        }

        private bool CheckGameMode()
        {
            return !GameModeManager.instance.blockDialogs;
        }

        /// <summary>
        /// Builds one JSON object of every queued reward, numbered from 1 across all entries. For
        /// example, an entry with two rewards followed by one with one reward gives keys "1", "2"
        /// and "3". Entries without reward data add nothing.
        /// </summary>
        public void ConvertDataToStringAndSave()
        {
            StringBuilder preferenceStr = new StringBuilder();
            preferenceStr.Append("{");
            string commaId = ",";
            int listCount = 0;
            int rewardIndex = 0;
            foreach (QueueData data in dialogQueue)
            {
                if (data.dialogData != null)
                {
                    string commaReward = ",";
                    // The separator goes between entries only after some reward has already been
                    // written.
                    if (rewardIndex > 0 && data.dialogData.Count > 0)
                    {
                        preferenceStr.Append(commaId);
                    }
                    listCount++;
                    for (int i = 0; i < data.dialogData.Count; i++)
                    {
                        rewardIndex++;
                        if (i == (data.dialogData.Count - 1))
                        {
                            commaReward = string.Empty;
                        }

                        System.Collections.IDictionary temp = data.dialogData[i].asJson;

                        preferenceStr.Append("\"" + rewardIndex + "\":" + MiniJSON.Json.Serialize(data.dialogData[i].asJson) + commaReward);
                    }
                }

            }
            preferenceStr.Append("}");

            PreferenceManager.getInstance().SaveRewardsList(preferenceStr.ToString());
        }

        /// <summary>
        /// Clears the queue; this method itself neither rewrites the saved rewards list nor changes
        /// the flags.
        /// </summary>
        public void ResetQueue()
        {
            if (currentDialog)
                currentDialog.Hide();
            if (dialogQueue != null && dialogQueue.Count > 0)
            {
                dialogQueue.Clear();
            }
        }

    }

    /// <summary>
    /// One queued dialog, with the rewards it shows and whether they may be granted when it is
    /// shown.
    /// </summary>
    class QueueData
    {
        public QueueData(Dialog d, List<RewardData> dData, bool gRewards)
        {
            dialog = d;
            dialogData = dData;
            giveRewards = gRewards;
        }

        public int index { get; set; }

        public Dialog dialog { get; set; }

        public List<RewardData> dialogData { get; set; }

        public bool giveRewards = true;

    }

}
