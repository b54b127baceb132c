/// <summary>
/// Base of the records that hand out rewards (chests, cards, gifts, goals, quests); a reward keeps
/// its container, and the reward dialog shows the container's title and icon.
/// </summary>
public class ObjectData
{
    public string Title { get; set; }
    public string ImgUrl { get; set; }
}
