namespace data
{
    /// <summary>
    /// Goal types that the quest flow reports to GoalManager.HandleGoal, as GoalData names them.
    /// </summary>
    public static class GoalType
    {
        public const int GOAL_STARTED_X_QUEST = GoalData.TYPE_START_X_QUEST_Y_RARITY;
        public const int GOAL_COMPLETE_X_QUEST = GoalData.TYPE_CLAIM_X_QUEST_Y_RARITY;
        public const int GOAL_COMPLETE_CHAPTERS = GoalData.TYPE_COMPLETE_X_QUEST_CHAPTER;
        public const int GOAL_COMPLETE_EXACT_CHAPTER = GoalData.TYPE_COMPLETE_Y_CHAPTER;
        public const int GOAL_ALL_DAILY_QUESTS_COMPLETED = GoalData.TYPE_COMPLETE_X_FULL_DAILY_QUEST;
    }
}
