/*
 * Builds a quest from a server JSON dictionary. Scalar fields are read through the Util.Opt
 * helpers, and 0/1 integers become bools. Next come the rewards, the assigned birds and the input
 * requirements. InitRewards turns the success and failure lists into RewardData objects whose
 * containerData points back at this quest. quest_input_data is optional and checked first.
 * quest_reward and quest_input_requirments are cast with no presence check, so the constructor
 * relies on both being there.
 */
using System.Collections.Generic;
using System.Collections;
using util;

namespace data
{
    public class QuestData : ObjectData
    {
        public static readonly string DAILY = "daily";
        public static readonly string STORY = "story";
        
        public int Id { get; set; }
        public int QuestInfoID { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string QuestIcon { get; set; }
        public long Duration { get; set; }
        public long TimeRemaining { get; set; }
        public string QuestRairityID { get; set; }
        public string QuestRairityName { get; set; }
        public bool isQuestStarted { get; set; }
        public bool isQuestCompleted { get; set; }
        public bool isCurrentQuest { get; set; }
        public int questSlotId { get; set; }
        public int coolDownDuration { get; set; }
        public int questPoint { get; set; }
        public int chapterId { get; set; }
        public string chapterName { get; set; }
        public int successProcent { get; set; }
        public int questPrice { get; set; }
        
        public IList<QuestInputReqData> questInputRequirments = new List<QuestInputReqData>();

        public List<RewardData> successRewards = new List<RewardData>();
        public List<RewardData> failureRewards = new List<RewardData>();

        /// <summary>
        /// Filled from quest_input_data, one QuestBirdData per entry. The list stays empty when
        /// that key is absent or null.
        /// </summary>
        public List<QuestBirdData> questDog = new List<QuestBirdData>();

        public QuestData(IDictionary json)
        {
            Id = Util.OptInt(json, "user_quest_id");
            questSlotId = Util.OptInt(json, "quest_slot_id");
            coolDownDuration = Util.OptInt(json, "cool_down_duration");

            Type = Util.OptString(json, "type");
            Description = Util.OptString(json, "description");
            QuestInfoID = Util.OptInt(json, "quest_info_id");
            Title = Util.OptString(json, "title");
            QuestIcon = Util.OptString(json, "icon");
            Duration = Util.OptLong(json, "duration");
            QuestRairityID =  Util.OptString(json, "quest_rarity_id");
            QuestRairityName = Util.OptString(json, "rarity_name");
            TimeRemaining = Util.OptLong(json, "remaining_time");
            // Each flag is true only when the field equals exactly 1. Any other value, including
            // 2, gives false.
            isQuestStarted = (Util.OptInt(json, "is_started") == 1);
            isQuestCompleted = (Util.OptInt(json, "is_completed") == 1);
            isCurrentQuest = (Util.OptInt(json, "is_current_quest") == 1);
            questPoint = Util.OptInt(json, "quest_point");
            chapterId = Util.OptInt(json, "chapter_id");
            chapterName = Util.OptString(json, "chapter_name");
            successProcent = Util.OptInt(json, "success_percent");
            questPrice = Util.OptInt(json, "quest_price");
            
            
            // Must be a dictionary holding "success" and "failure" lists, or InitRewards throws
            // out of the constructor.
            InitRewards((IDictionary)json["quest_reward"]);

            // Both presence and null are checked, so a quest with no assigned birds still builds.
            if (json.Contains("quest_input_data") && json["quest_input_data"] != null)
            {
                IList<object> jsonList = (IList<object>)json["quest_input_data"];
                for (int i = 0; i < jsonList.Count; i++)
                {
                    QuestBirdData parrotData = new QuestBirdData((IDictionary)jsonList[i]);
                    questDog.Add(parrotData);
                }
            }
            
            // Unlike quest_input_data this has no null check. The value must be a List<object>,
            // since a null makes the Count call below throw.
            IList<object> inputRequirmentsJson = (List<object>)json["quest_input_requirments"];
            QuestInputReqData questInputData = null;
            for (int i = 0; i < inputRequirmentsJson.Count; i++)
            {
                questInputData = new QuestInputReqData((IDictionary)inputRequirmentsJson[i]);
                questInputRequirments.Add(questInputData);
            }
        }
        
        void Start()
        {   

        }

        void Update()
        {   
			           
        }
        
        /// <summary>
        /// Appends to the existing lists without clearing them, so a second call duplicates every
        /// reward.
        /// </summary>
        public void InitRewards(IDictionary allRewards)
        {
            IList<object> jsonList = (IList<object>)allRewards["success"];
            RewardData rewardData = null;

            for (int i = 0; i < jsonList.Count; i++)
            {
                rewardData = new RewardData((IDictionary)jsonList[i]);
                // Back-reference so each reward can reach the quest it belongs to.
                rewardData.containerData = this;
                successRewards.Add(rewardData);
            }

            jsonList = (IList<object>)allRewards["failure"];

            for (int i = 0; i < jsonList.Count; i++)
            {
                rewardData = new RewardData((IDictionary)jsonList[i]);
                rewardData.containerData = this;
                failureRewards.Add(rewardData);
            }
		}

        /// <summary>
        /// Reads the parrot-named keys: user_parrot_id goes to userBirdId and parrot_id goes to
        /// birdId.
        /// </summary>
        public class QuestBirdData
        {
            public int userBirdId;
            public int birdId;
            public string name;
            public int rarityID;
            public int tokenID;
            
            public int slotId { get; set; }

            public QuestBirdData(IDictionary json)
            {
                userBirdId = Util.OptInt(json, "user_parrot_id");
                birdId = Util.OptInt(json, "parrot_id");
                name = Util.OptString(json, "name");
                rarityID = Util.OptInt(json, "rarity_id");
                tokenID = Util.OptInt(json, "token_id");
                slotId = Util.OptInt(json, "slot_id");
            }

            /// <summary>
            /// The first argument becomes userBirdId and the second becomes birdId, the reverse of
            /// what their names suggest.
            /// </summary>
            public QuestBirdData(int newBirdId, int newId, string newName, int rarityiD, int tokenId, int slotId)
            {
                birdId = newId;
                userBirdId = newBirdId;
                name = newName;
                rarityID = rarityiD;
                tokenID = tokenId;
                this.slotId = slotId;
            }
        }

        /// <summary>
        /// One requirement slot for a quest. level is read from the "min_level" key.
        /// </summary>
        public class QuestInputReqData
        {
            public int geneId { get; set; }
            public int rarityId { get; set; }
            public int gender { get; set; }
            public int specie { get; set; }
            public int level { get; set; }
            public int requirmentPoint { get; set; }
            public QuestInputReqData(IDictionary reqData)
            {
                geneId = Util.OptInt(reqData, "gene_id");
                rarityId = Util.OptInt(reqData, "rarity_id");
                gender = Util.OptInt(reqData, "gender");
                specie = Util.OptInt(reqData, "specie");
                level = Util.OptInt(reqData, "min_level");
                requirmentPoint = Util.OptInt(reqData, "requirment_point");
            }
        }
    }
}
