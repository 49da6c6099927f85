/*
 * Fires boulders from a Unity cannon at the player, but only while the player is near one of its
 * target points. Enabling the object starts Shoot. After a start delay, each loop picks a target
 * and aims between it and the player. It then squashes the cannon along x, launches effects and a
 * boulder, and springs back. Each boulder gets its own RemoveBoulder coroutine, which turns it
 * into a platform once it slows and later removes it. Awake caches the rest scale and the "Bouche"
 * muzzle, which every shot uses.
 */
using System.Collections;

[System.Serializable]
public class CannonController : UnityEngine.MonoBehaviour {
	   public UnityEngine.Transform Boulder;
	   public UnityEngine.Transform[] FX_Shoot;
	   public UnityEngine.AudioClip SFX_Shoot;
	   public UnityEngine.Transform[] Targets;
	   public float Accuracy;
	   public float TargetSize;
	   public float ShootingDelay;
	   public float BoulderLife;
	   UnityEngine.GameObject ninja;
	   UnityEngine.Vector3 initPosition;
	   /// <summary>
	   /// Rest scale restored between shots; the sign of its x decides which way the squash and
	   /// recoil push, so mirrored cannons animate consistently.
	   /// </summary>
	   UnityEngine.Vector3 initScale;
	   UnityEngine.Transform bouche;
	   
	   public virtual void Awake() {
	      initPosition = transform.position;
	      initScale = transform.localScale;
	      bouche = transform.Find("Bouche");
	   }
	   
	   public  CannonController() {
	      // Accuracy keeps its default of zero here, so by default shots aim exactly at the chosen
	      // target point.
	      TargetSize = 3f;
	      ShootingDelay = 1f;
	      BoulderLife = 7f;
	      initPosition = UnityEngine.Vector3.zero;
	      initScale = UnityEngine.Vector3.zero;
	   }
	   
	   public virtual void OnEnable() {
	      StartCoroutine_Auto(Shoot());
	   }
	   
	   public virtual IEnumerator Shoot() {
	      float recoilSteps = 10f;
	      // Offsets the first shot by 0.9 to 1 second; the player is looked up once, after this
	      // wait, and reused for every later shot.
	      yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.9f, 1f));
	      ninja = UnityEngine.GameObject.FindWithTag("Player");
	      while (true) {
	         yield return new UnityEngine.WaitForSeconds(ShootingDelay);
	         UnityEngine.Transform TheTarget = null;
	         UnityEngine.Vector3 targetPosition = UnityEngine.Vector3.zero;
	         transform.localScale = initScale;
	         UnityEngine.Vector3 resetScale = transform.localScale;
	         resetScale.z = 1f;
	         transform.localScale = resetScale;
	         {
	         int index = 0;
	         UnityEngine.Transform[] candidates = Targets;
	         int count = candidates.Length;
	         // Later matches overwrite earlier ones, so the last qualifying entry in Targets wins;
	         // null entries are skipped.
	         while (index < count) {
	            UnityEngine.Transform candidate = candidates[index];
	            if (candidate) {
	               // Qualifies when the distance is under TargetSize, e.g. 2 units away with
	               // TargetSize 3. The aim point then sits Accuracy of the way from the target
	               // toward the player.
	               if (!((ninja.transform.position - candidate.position).magnitude >= TargetSize)) {
	                  TheTarget = candidate;
	                  targetPosition = UnityEngine.Vector3.Lerp(TheTarget.position, ninja.transform.position, Accuracy);
	               }
	            }
	            ++index;
	         }
	         }
	         // With no qualifying target, this cycle does nothing and the loop waits ShootingDelay
	         // again.
	         if (TheTarget) {
	            int i = 0;
	            while (i < 10f) {
	               // Pulls x in by 0.05 per physics step over ten steps, e.g. initScale.x 1 goes
	               // 1, 0.95 ... 0.55.
	               transform.localScale = initScale + new UnityEngine.Vector3(UnityEngine.Mathf.Sign(initScale.x) * -i * 0.05f, 0f, 0f);
	               UnityEngine.Vector3 pullScale = transform.localScale;
	               pullScale.z = 1f;
	               transform.localScale = pullScale;
	               yield return new UnityEngine.WaitForFixedUpdate();
	               ++i;
	            }
	            if (SFX_Shoot) SoundManager.Instance().PlayOneShot(SFX_Shoot, 2f);
	            // Snaps past rest to initScale.x plus 0.5 (10 × 0.05) as recoil.
	            transform.localScale = initScale + new UnityEngine.Vector3(UnityEngine.Mathf.Sign(initScale.x) * recoilSteps * 0.05f, 0f, 0f);
	            UnityEngine.Vector3 shotScale = transform.localScale;
	            shotScale.z = 1f;
	            transform.localScale = shotScale;
	            {
	            int fxIndex = 0;
	            UnityEngine.Transform[] effects = FX_Shoot;
	            int fxCount = effects.Length;
	            while (fxIndex < fxCount) {
	               UnityEngine.Transform effect = effects[fxIndex];
	               UnityEngine.Transform fx = (UnityEngine.Transform) UnityEngine.Object.Instantiate(effect, bouche.transform.position + new UnityEngine.Vector3(0f, 0f, -0.5f), UnityEngine.Quaternion.identity);
	               ++fxIndex;
	            }
	            }
	            UnityEngine.Transform boulder = (UnityEngine.Transform) UnityEngine.Object.Instantiate(Boulder, bouche.transform.position, UnityEngine.Quaternion.identity);
	            boulder.parent = transform.parent;
	            boulder.localScale = UnityEngine.Vector3.one * transform.localScale.y;
	            UnityEngine.Vector3 boulderScale = boulder.localScale;
	            boulderScale.z = 1f;
	            boulder.localScale = boulderScale;
	            // Hard limit that removes the boulder after 10 seconds whatever RemoveBoulder is
	            // doing.
	            UnityEngine.Object.Destroy(boulder.gameObject, 10f);
	            // Upward speed sqrt(4·g·|dy|) peaks at twice the height gap. For example, dy 2
	            // with g −9.81 gives about 8.86. The absolute value makes targets below the muzzle
	            // get the same upward launch.
	            float launchSpeed = UnityEngine.Mathf.Sqrt(UnityEngine.Mathf.Abs((targetPosition.y - boulder.transform.position.y) * 4f * UnityEngine.Physics.gravity.y));
	            UnityEngine.Vector3 upVelocity = boulder.rigidbody.velocity;
	            upVelocity.y = launchSpeed;
	            boulder.rigidbody.velocity = upVelocity;
	            // Horizontal speed is 1.2 per unit of x gap, e.g. 5 units gives 6 units/s.
	            float sideSpeed = (targetPosition.x - boulder.transform.position.x) * 1.2f;
	            UnityEngine.Vector3 sideVelocity = boulder.rigidbody.velocity;
	            sideVelocity.x = sideSpeed;
	            boulder.rigidbody.velocity = sideVelocity;
	            StartCoroutine_Auto(RemoveBoulder(boulder, BoulderLife));
	            i = (int) recoilSteps;
	            // Eases the recoil from +0.5 back toward rest over ten physics steps.
	            while (i > 0) {
	               transform.localScale = initScale + new UnityEngine.Vector3(UnityEngine.Mathf.Sign(initScale.x) * i * 0.05f, 0f, 0f);
	               yield return new UnityEngine.WaitForFixedUpdate();
	               --i;
	            }
	            transform.localScale = initScale;
	            UnityEngine.Vector3 restScale = transform.localScale;
	            restScale.z = 1f;
	            transform.localScale = restScale;
	         }
	      }
	   }
	   
	   /// <summary>
	   /// Checks ten times at delay/10 intervals, e.g. every 0.7 s for BoulderLife 7. Any check
	   /// below speed 5 makes the boulder a layer-0 "Platform", and nothing here reverts it. It
	   /// then reads FX_Shoot[1], so that array needs at least two entries.
	   /// </summary>
	   public virtual IEnumerator RemoveBoulder(UnityEngine.Transform t, float delay) {
	      int i = 0;
	      while (i < 10f) {
	         yield return new UnityEngine.WaitForSeconds(delay * 0.1f);
	         if (!(t.rigidbody.velocity.magnitude >= 5f)) {
	            t.gameObject.layer = 0;
	            t.gameObject.tag = "Platform";
	         }
	         ++i;
	      }
	      UnityEngine.Object.Instantiate(FX_Shoot[1], t.position + new UnityEngine.Vector3(0f, 0f, -0.5f), UnityEngine.Quaternion.identity);
	      UnityEngine.Object.Destroy(t.gameObject, 0.2f);
	   }
}
