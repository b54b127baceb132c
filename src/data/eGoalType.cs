namespace data
{
    /// <summary>
    /// Goal types the clan flow reports: joining a clan opens its chat room.
    /// </summary>
    public enum eGoalType
    {
        CLAN_UPDATE = GoalData.TYPE_JOIN_CHAT_ROOM
    }
}
