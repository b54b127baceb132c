/*
 * Wraps a ParticleSystem so callers can schedule callbacks at fractions of its duration. Update
 * checks those callbacks each frame against the system's play time. Once the system is no longer
 * alive, Update destroys the GameObject, and OnDestroy then unregisters the component from
 * ParticlesManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class BaseParticleSystem : MonoBehaviour
{
    public ParticleSystem particle;
    public string particleName;
    public bool isStopped = false;
    private IList<ParticleEvent> timerList = new List<ParticleEvent>();

    public virtual void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    public virtual void Update()
    {
        for(int i = 0; i < timerList.Count; i++)
        {
            ParticleEvent particleEvent = timerList[i];
            // An event whose time is zero, which comes from normalizedTime 0, is dropped here
            // without ever firing.
            if (particleEvent.time > 0 && particleEvent.comlete != null)
            {
                // If particle.time falls below the last value seen, the system has wrapped into a
                // new loop, so the target is pulled back by one duration to stay relative to the
                // new cycle.
                if (particleEvent.isLoopable && particle.time < particleEvent.lastParticleTime)
                {
                    particleEvent.targetTime -= particle.duration;
                }
                particleEvent.lastParticleTime = particle.time;
                float time = particleEvent.targetTime - particle.time;
                if (time <= 0)
                {
                    particleEvent.comlete();
                    if (particleEvent.isLoopable)
                    {
                        // A looping event then aims one period (its time) further ahead.
                        particleEvent.SetNextTargetTime();
                    }
                    else
                    {
                        timerList.Remove(particleEvent);
                    }
                }
            }
            else
            {
                timerList.Remove(particleEvent);
            }
        }
        
        if (!particle.IsAlive())
        {
            timerList.Clear();
            Destroy(gameObject);
        }
    }

    public virtual void OnDestroy()
    {
        manager.ParticlesManager.GetInstance().RemoveParticles(this, true);
    }

    public  bool IsPlaying()
    {
        return particle != null && particle.isPlaying;
    }
    
    public void Stop(bool force)
    {
        if (isStopped)
        {
            // A repeated call returns early only when the system is already gone or no longer
            // alive.
            if (particle == null || !particle.IsAlive()) return;
        }
        
        isStopped = true;
        particle.Stop(true);
        if (force)
        {
            // Clear also removes particles already emitted, including those of child systems.
            particle.Clear(true);
        }
    }
    
    public void AddParticleEvent(float normalizedTime, bool isLoopable, Action complete)
    {
        if (normalizedTime >= 0 && complete != null)
        {
            
            timerList.Add(new ParticleEvent (normalizedTime * particle.duration, particle.duration, particle.loop, isLoopable, complete));
        }
    }
    
    private class ParticleEvent
    {
        public float time;
        public float targetTime;
        public float lastParticleTime;
        public bool isLoopable;
        public Action comlete;

        public ParticleEvent(float p_targetTime, float p_particleDuration, bool p_particleIsLoopable, bool p_eventIsLoopable, Action p_complete)
        {
            // Events can repeat only if the particle system itself loops.
            isLoopable = p_particleIsLoopable? p_eventIsLoopable : false;
            // On a non-looping system a target past the end is clamped to the duration, so
            // normalizedTime 1.5 with duration 2 fires at 2 seconds, not 3.
            targetTime = time = (!p_particleIsLoopable && p_targetTime > p_particleDuration) ? p_particleDuration : p_targetTime;
            comlete = p_complete;
        }

        public void SetNextTargetTime()
        {
            targetTime += time;
        }
    }
}
