/*
 * Places a particle burst over a world object as seen through the UI camera, then draws the
 * particles into this transform while it travels to a target. Init must come before the first
 * LateUpdate, which lazily sets up the particle system, and the object destroys itself when the
 * system dies.
 */
using UnityEngine;
 
public class Particles3D : MonoBehaviour 
{
    public Transform targetObj;
    public Transform fromObj;
 
    Camera uiCamera;
    Camera mainCamera;
 
    ParticleSystem partSystem;
    ParticleSystem.Particle[] particles;
    /// <summary>
    /// Each particle's start point for the follow blend, recorded on each burst frame and shifted
    /// with the source afterward.
    /// </summary>
    Vector3[] startPosDif;
 
    [Range(0f, 1f)]
    public float timeToStartFollow;
    [Range(0f, 1f)]
    public float timeToTweenParticleSystem;
 
    [Range(1f, 3f)]
    public float maxFollowSpeedCoef;
 
    Vector3 targetPos;
    Vector3 oldPos;
    Vector3 newPos;
    /// <summary>
    /// Each particle's follow duration: with tweenTime 1.5 and maxFollowSpeedCoef 2, each lies
    /// between 0.75 and 1.5 seconds, so particles arrive at staggered times.
    /// </summary>
    float[] randomTimes;
 
    [Range(0f, 360f)]
    public float fromAngle;
    [Range(0f, 360f)]
    public float toAngle;
    [Range(0f, 5f)]
    public float minStartSpeed;
    [Range(0f, 5f)]
    public float maxStartSpeed;
    [Range(0f, 2f)]
    public float yAdditionalVelocity;
    [Range(0f, 0.5f)]
    public float gravity;
 
    float defaultScale;
    float oldScaleCoef;
 
    [Range(0f, 10f)]
    public float middleGameDistance;
 
    float newScaleCoef;
    float tweenTime;
    float startTime;
    float timeCoef;
 
    bool tweenStarted;
    int count;
 
    void Awake()
    {
        defaultScale = transform.localScale.x;
    }
 
    /// <summary>
    /// oldPos starts equal to newPos, so the first LateUpdate shifts no particles.
    /// </summary>
    public void Init(Transform fromObject, Transform toObject)
    {
        fromObj = fromObject;
        targetObj = toObject;
        mainCamera = Camera.main;
        uiCamera = InputController.GetInstance().uiCamera;
        Vector2 screenPos = mainCamera.WorldToScreenPoint(fromObj.position);
        oldPos = uiCamera.ScreenToWorldPoint(screenPos);
        oldPos.z = 0;
        newPos = oldPos;
    }
 
    void InitComponents()
    {
        partSystem = GetComponent<ParticleSystem>();
        particles = new ParticleSystem.Particle[partSystem.maxParticles];
        randomTimes = new float[partSystem.maxParticles];
        startPosDif = new Vector3[partSystem.maxParticles];
 
        // Time left once following begins, e.g. duration 2 with timeToStartFollow 0.25 gives 1.5
        // seconds; it is also the length of the iTween move.
        tweenTime = (1f - timeToStartFollow) * partSystem.duration;
 
        for (int i = 0; i < randomTimes.Length; i++)
        {
            randomTimes[i] = UnityEngine.Random.Range(tweenTime / maxFollowSpeedCoef, tweenTime);
        }
 
        // Lets the arc cross zero: 300 to 60 becomes 300 to 420.
        if (fromAngle > toAngle)
        {
            toAngle += 360;
        }
    }
 
    void SetStartVelocities()
    {
        // Only particles alive at this first call receive launch velocities.
        count = partSystem.GetParticles(particles);
        float angle;
        float speed;
        float x;
        float y;
        for (int i = 0; i < count; i++)
        {
            angle = UnityEngine.Random.Range(fromAngle, toAngle);
            speed = UnityEngine.Random.Range(minStartSpeed, maxStartSpeed);
            x = Mathf.Cos((angle / 180) * Mathf.PI) * speed;
            y = Mathf.Sin((angle / 180) * Mathf.PI) * speed;
            particles[i].velocity = new Vector3(x, y + yAdditionalVelocity, 0) / oldScaleCoef * newScaleCoef;
        }
        partSystem.SetParticles(particles, count);
    }

    void LateUpdate() 
    {
        // Scale relative to the Awake scale; the new coefficient is middleGameDistance over the
        // camera distance, e.g. 5 over 10 gives half scale.
        oldScaleCoef = transform.localScale.x / defaultScale;
        newScaleCoef = oldScaleCoef;
        Vector2 screenPos = mainCamera.WorldToScreenPoint(fromObj.position);
        newPos = uiCamera.ScreenToWorldPoint(screenPos);
        newPos.z = 0;

        newScaleCoef = Vector3.Distance(fromObj.transform.position, mainCamera.transform.position);
        newScaleCoef = middleGameDistance / newScaleCoef;
 
        // Dividing by the old coefficient recovers the default-relative scale before the new one
        // is applied.
        transform.localScale = (transform.localScale / oldScaleCoef) * newScaleCoef; 
             
        // Runs after both coefficients are set, because SetStartVelocities scales by their ratio.
        if (partSystem == null)
        {
            InitComponents();
            SetStartVelocities();
        }
 
        // Fires once; iTween then moves this transform to the target, with an added z offset, over
        // tweenTime.
        if (!tweenStarted && partSystem.time / partSystem.duration > timeToTweenParticleSystem)
        {
            tweenStarted = true;
            if (targetObj != null)
            {
                iTween.MoveTo(gameObject, iTween.Hash("x", targetObj.position.x, "y", targetObj.position.y, "z", targetObj.position.z + manager.ParticlesManager.zFor3DParticles, "time", tweenTime));
            }
        }
 
        gravity = gravity / oldScaleCoef * newScaleCoef;
 
        // Using offset instead of just moving transform, beacause _LocalOffset in shader won't work
        count = partSystem.GetParticles(particles);
        // Carries particles along with the source's movement in UI space since the last frame.
        for (int i = 0; i < count; i ++)
        {
            particles[i].position = particles[i].position + newPos - oldPos;
            startPosDif[i] = startPosDif[i] + newPos - oldPos;
        }
 
        if (partSystem.time / partSystem.duration > timeToStartFollow) 
        {
            targetPos = transform.position;
            for (int i = 0; i < count; i ++)
            {
                // Clamped progress since startTime, the last burst frame; with randomTimes at 1,
                // half a second later a particle is midway.
                timeCoef = Mathf.Clamp((Time.time - startTime) / randomTimes[i], 0f, 1f);
                particles[i].position = Vector3.Lerp(startPosDif[i], targetPos, timeCoef);
            }
        }
        else
        {
            if (!tweenStarted)
            {
                transform.position = newPos;
            }
 
            Vector3 partVelocity;
            for (int i = 0; i < count; i ++)
            {
                partVelocity = particles[i].velocity / oldScaleCoef * newScaleCoef;
                // Gravity is subtracted once per frame, not scaled by deltaTime.
                particles[i].velocity = new Vector3(partVelocity.x, partVelocity.y - gravity, 0);
                startPosDif[i] = particles[i].position;
            }
 
            startTime = Time.time;
        }
 
        partSystem.SetParticles(particles, count);
        oldPos = newPos;
 
        if (!partSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
