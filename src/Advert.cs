/*
 * Base class for one video ad network. It holds the parsed VideoAdData and the number of times the
 * ad was viewed. Subclasses call the Fire methods, which raise events that AdvertManager
 * subscribes to for caching and rewards.
 */
using System;
using UnityEngine;
public abstract class Advert
{
    public VideoAdData adData;
    public int curCount;
    public event Action onAdStartedEvent;
    public event Action<Advert> onAdCompleteEvent;
    public event Action<Advert> onCachedAdEvent;
    private bool isCached;
    protected bool initStarted;
    public bool IsCached()
    {
        return isCached;
    }
    protected Advert()
    {

    }
    public abstract void Init();
    public abstract bool IsReady();
    public abstract void Show();
    protected void FireStartedEvent()
    {
        if (onAdStartedEvent != null)
            onAdStartedEvent();
    }
    protected void FireCompleteEvent()
    {
        if (onAdCompleteEvent != null)
            onAdCompleteEvent(this);
    }
    /// <summary>
    /// The cached state is stored before the event is raised, so handlers calling IsCached see the
    /// new value.
    /// </summary>
    protected void FireCachedEvent(bool cached)
    {
        this.isCached = cached;
        if (onCachedAdEvent != null)
            onCachedAdEvent(this);
    }
}
