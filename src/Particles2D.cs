/*
 * Turns a ParticleSystem into a 2D burst. On the first LateUpdate it gives each live particle a
 * random direction and speed in the XY plane, plus an extra upward push. After that, every frame
 * lowers each particle's y velocity by its own random gravity, and the GameObject is destroyed
 * once the system is no longer alive.
 */
using UnityEngine;

public class Particles2D : MonoBehaviour 
{
	private Camera mainCamera; 
	private ParticleSystem partSystem;
	private ParticleSystem.Particle[] particles;
	private int count;
	
	[Range( 0f, 360f)]
	public float fromAngle;

	[Range( 0f, 360f)]
	public float toAngle;

	[Range( 0f, 5f)]
	public float minStartSpeed;

	[Range( 0f, 5f)]
	public float maxStartSpeed;

	[Range( 0f, 2f)]
	public float yAdditionalVelocity;

	[Range(0f, 0.5f)]
	public float minGravity;
	
	[Range(0f, 0.5f)]
	public float maxGravity;

	/// <summary>
	/// One gravity per particle slot, indexed like the particle array and drawn once between
	/// minGravity and maxGravity.
	/// </summary>
	private float [] randomGravities;

	public void Awake()
	{
		mainCamera = Camera.main;
	}

	private void InitComponents()
	{
		partSystem = gameObject.GetComponent<ParticleSystem>();
		particles = new ParticleSystem.Particle[ partSystem.maxParticles];
		randomGravities = new float[ partSystem.maxParticles];
		
		for( int p = 0; p < randomGravities.Length; ++p)
			randomGravities[p] = Random.Range( minGravity, 
			                                   maxGravity);

		// Lets the angle range cross zero: 300 to 60 becomes 300 to 420.
		if( fromAngle > toAngle)
			toAngle += 360f;
	}

	private void SetStartVelocities()
	{
		// Only particles alive at this moment get a start velocity.
		count = partSystem.GetParticles( particles);

		float angle = 0f;
		float speed = 0f;
		float xSpeed = 0f;
		float ySpeed = 0f;

		for( int p = 0; p < count; ++p)
		{
			angle = Random.Range( fromAngle, toAngle);
			speed = Random.Range( minStartSpeed,
			                      maxStartSpeed);

			// Converts degrees to radians; 90 degrees gives (0, speed).
			xSpeed = Mathf.Cos( angle / 180 * Mathf.PI) * speed;
			ySpeed = Mathf.Sin( angle / 180 * Mathf.PI) * speed;

			particles[p].velocity = new Vector3( xSpeed, 
			                                     ySpeed + yAdditionalVelocity, 
			                                     0f);
		}
		
		partSystem.SetParticles( particles, count);
	}
	
	private void LateUpdate()
	{
		// chek if all components are not initialized
		if( partSystem == null)
		{
			// Initialises on the first LateUpdate rather than in Awake, once the system has
			// emitted.
			InitComponents();
			SetStartVelocities();
		}

		count = partSystem.GetParticles( particles);
		Vector3 tempVec;

		for(int p = 0; p < count; ++p)
		{
			tempVec = particles[p].velocity;
			float tempFloat = 1.0f;
			
			// Gravity is taken off once per frame, and z is held at zero.
			particles[p].velocity = new Vector3( tempVec.x, 
			                                     tempVec.y - randomGravities[p],
			                                     0f) * tempFloat;
		}
		
		partSystem.SetParticles( particles, count);

		if( !partSystem.IsAlive())
		{
			Destroy( gameObject);
			return;
		}
	}
}
