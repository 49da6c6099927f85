/*
 * Pools particle GameObjects for a set of emitters and animates them each physics step. Start
 * sizes one array to the sum of the emitters' counts, Create instantiates a randomly chosen prefab
 * per slot, and Emit resets every slot with randomized life, velocity, spin, scale stages and
 * color stages. FixedUpdate moves, rotates, scales and vertex-colors live particles and
 * deactivates expired ones. When none are left alive and loop is set, the whole batch is emitted
 * again at once.
 */
using UnityEngine;

[System.Serializable]
public class ColorRange {
	public Color colorMin;
	public Color colorMax;
}

[System.Serializable]
public class ZParticles : MonoBehaviour
{
	public bool loop = true;
	public ZEmitter[] emitters;
	
	/// <summary>
	/// Slots are stored in emitter order, with emitter 0's count first, and Create and Emit walk
	/// the emitters the same way, so a running index maps each slot back to its emitter.
	/// </summary>
	ZParticle[] particles;
	int particleCount;
	int particlesAlive;
	
	public void Start ()
	{
		int count = 0;
		foreach(ZEmitter emitter in emitters)
			count += emitter.count;
		particles = new ZParticle[count];
		Create ();
		Emit ();
	}
	
	public void Create ()
	{
		particleCount = 0;
		for(int j = 0; j < emitters.Length; j++)
			for(int i = 0; i < emitters[j].count; i++) {
				ZParticle particle = new ZParticle();
				particle.obj = (GameObject)Instantiate(emitters[j].objs[Random.Range(0, emitters[j].objs.Length)], gameObject.transform.position, Quaternion.identity);
				particle.obj.transform.parent = transform;
				MeshFilter mf = (MeshFilter)particle.obj.GetComponent(typeof(MeshFilter));
				particle.mesh = mf.mesh;
				particles[particleCount] = particle;
				particleCount++;
			}
	}
	
	public void Emit ()
	{
		int index = 0;
		for(int j = 0; j < emitters.Length; j++) {
			for (int i = 0; i < emitters[j].count; i++) {
				ZParticle particle = particles[index];
				// If a pooled object has been destroyed, it is recreated from the same emitter's
				// prefabs before reuse.
				if(!particle.obj) {
					particle.obj = (GameObject)Instantiate(emitters[j].objs[Random.Range(0, emitters[j].objs.Length)], gameObject.transform.position, Quaternion.identity);
					particle.obj.transform.parent = transform;
					particle.mesh = ((MeshFilter)particle.obj.GetComponent(typeof(MeshFilter))).mesh;
				}
				particle.obj.SetActive(true);
				particle.obj.transform.position = gameObject.transform.position;
				particle.obj.transform.rotation = Quaternion.identity;
				particle.life = Random.Range(emitters[j].life.fmin, emitters[j].life.fmax);
				particle.startTime = Time.time;
				// The 90-degree offset makes an emission angle of 0 point straight up, since cos
				// 90° = 0 and sin 90° = 1 give direction (0,1,0).
				float angle = Mathf.Deg2Rad * Random.Range(emitters[j].emissionAngle.fmin+90, emitters[j].emissionAngle.fmax+90);
				float speed = Random.Range(emitters[j].emissionSpeed.fmin, emitters[j].emissionSpeed.fmax);
				particle.velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * speed;
				particle.acceleration = emitters[j].acceleration;
				particle.torque = Random.Range(emitters[j].torque.fmin, emitters[j].torque.fmax);
				particle.scales = new Vector3[emitters[j].scales.Length];
				for(int n = 0; n < emitters[j].scales.Length; n++)
					particle.scales[n] = Vector3.Lerp(emitters[j].scales[n].vectorMin, emitters[j].scales[n].vectorMax, Random.Range(0, 1f));
				particle.colors = new Color[emitters[j].colors.Length];
				for(int n = 0; n < emitters[j].colors.Length; n++)
					particle.colors[n] = Color.Lerp(emitters[j].colors[n].colorMin, emitters[j].colors[n].colorMax, Random.Range(0, 1f));
				index++;
			}
		}
	}
	
	public void FixedUpdate ()
	{
		particlesAlive = 0;
		for(int i = 0; i < particleCount; i++) {
			ZParticle particle = particles[i];
			float lifeFraction = (Time.time - particle.startTime) / particle.life;
			// Deactivated objects fail this test, so they are not counted alive even if their life
			// has not run out. Requiring lifeFraction < 1 also keeps the floored stage indices
			// below the array lengths.
			if(lifeFraction < 1 && particle.obj && particle.obj.activeInHierarchy) {
				particlesAlive++;
				particle.velocity += particle.acceleration * Time.deltaTime;
				particle.obj.transform.position += particle.velocity * Time.deltaTime;
			
				particle.obj.transform.eulerAngles = new Vector3(0, 0, particle.obj.transform.eulerAngles.z + particle.torque * Time.deltaTime);
				
				// Stage index from life fraction: with 4 scales and lifeFraction 0.6, 0.6*4 = 2.4
				// gives index 2 and blends 40% toward index 3. The last stage clamps its "next" to
				// itself, so it holds rather than wrapping.
				int scaleIndex = Mathf.FloorToInt(lifeFraction * particle.scales.Length);
				particle.obj.transform.localScale = Vector3.Lerp(particle.scales[scaleIndex],
				                                                 particle.scales[scaleIndex + 1 >= particle.scales.Length ? particle.scales.Length - 1 : scaleIndex + 1],
				                                                 (lifeFraction * particle.scales.Length) - scaleIndex);
				// The z scale is forced to 1, so only x and y follow the interpolated stages.
				particle.obj.transform.localScale = new Vector3(particle.obj.transform.localScale.x,
				                                                particle.obj.transform.localScale.y, 1);
				
				int colorIndex = Mathf.FloorToInt(lifeFraction * particle.colors.Length);
				Color color = Color.Lerp(particle.colors[colorIndex],
				                                particle.colors[colorIndex + 1 >= particle.colors.Length ? particle.colors.Length - 1 : colorIndex + 1],
				                                (lifeFraction * particle.colors.Length) - colorIndex);
				// The blended color is written to every vertex of the particle's mesh, which tints
				// the whole object uniformly.
				Color[] colors = new Color[particle.mesh.vertexCount];
				for(int c = 0; c < particle.mesh.vertexCount; c++)
						colors[c] = color;
				particle.mesh.colors = colors;
			}
			else
				if(particle.obj)
					particle.obj.SetActive(false);
		}
		// Re-emission waits until every particle has expired or been deactivated, so a looping
		// system restarts the whole batch together rather than refilling slots one by one.
		if(particlesAlive <= 0 && loop)
			Emit ();
	}
}
