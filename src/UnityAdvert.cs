/// <summary>
/// Advert subclass that keeps the data and persisted count it was given. Init sets initStarted only
/// once, and IsReady always returns true.
/// </summary>
public class UnityAdvert : Advert
{
    private readonly string APP_ID = "YOUR_UNITY_ADS_GAME_ID";
    public UnityAdvert(VideoAdData data, int count)
    {
        this.adData = data;
        this.curCount = count;
    }
    public override void Init()
    {
        if (initStarted) return;
        initStarted = true;
    }
    public override bool IsReady()
    {
        return true;
    }
    public override void Show()
    {
    }
}
