/*
 * Drives a shooting enemy in a linked chain: when in range and off cooldown it fires a burst of
 * three aimed bullets, one about every 0.175 seconds, then waits 4.5 seconds. Update measures the
 * collider gap to the player each frame, runs Patrol or Attack by curState, applies or clears the
 * buff, then turns, orbits and ticks down its timers. The buff timer belongs to the base class and
 * is set from outside; while it runs, bullets carry double atk and the orbit is 1.5 times faster.
 * Die, on zero health or a gap over 100 units, disables the collider, frees the child and
 * schedules Deactivate, which drops matter and hides the object.
 */
using UnityEngine;


public class StarSenorController : StarPosseController 
{
	private PlayerController player;
	private Rigidbody2D bod;
	
	private Animator anim;
	public float maxHealthLow;
	public float maxHealthHigh;
	private float maxHealth;
	private float health;
	private float attackCools;
	private float cools;
	public float atk;
	private float curAtk;
	public float spd;
	public float lerpSpd;
	public float uiLerpSpd;
	public AnimationClip deathAnim;
	private float distance;
	
	public float orbitSpd;
	private float curOrbitSpd;
	public float attackRange = 4f;

	private float shootCools;

	public GameObject projectile;
	public GameObject projSpawn;

	private int numBuls;


	private float buffSpd;
	private float buffAtk;

	public GameObject buffObj;

	private Collider2D col;
	private Collider2D playerCol;

	private float toDrop = 0f;



	void Awake ()
	{
		player = FindObjectOfType<PlayerController> ();
		bod = GetComponent <Rigidbody2D> ();
		anim = GetComponent <Animator> ();
		waveCont = FindObjectOfType<WaveController> ();
		
		col = GetComponent <Collider2D> ();
		playerCol = player.GetComponent <Collider2D> ();
		
		curOrbitSpd = orbitSpd;
		curAtk = atk;
		
		// Both buffed values come from the inspector values; with atk 5 and orbitSpd 40, a buffed
		// enemy shoots for 10 and orbits at 60 degrees per second.
		buffSpd = curOrbitSpd * 1.5f;
		buffAtk = atk * 2f;
		maxHealth = (Random.Range (maxHealthLow, maxHealthHigh + 1f));
		matterDrop = (Random.Range (matterLow, matterHigh));
	}
		
	void OnEnable ()
	{
		base.OnEnable ();
		toDrop = 0f;
		health = maxHealth;
		anim.Play (enemyName);

	}

	public override void Attack ()
	{
		// Attack stays the state over several frames, and a bullet leaves only when shootCools has
		// run out, so the first goes at once and the rest follow about 0.175 seconds apart.
		if (shootCools <= 0)
		{
			Vector3 vectorToTarget = player.transform.position - transform.position;
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
			// AngleAxis turns the x axis toward the player; the extra -90 degrees points the
			// bullet's up axis there instead, then a random twist of up to 15 degrees either way
			// spreads the burst.
			GameObject bulletClone = Instantiate (projectile, projSpawn.transform.position, q * Quaternion.Euler (0, 0, -90) * Quaternion.Euler (0f, 0f, Random.Range (-15f, 15f)));
			
			// Damage is copied at firing, so a bullet carries the value that was current in the
			// frame it left.
			bulletClone.GetComponent <EnemyBulletController> ().atk = curAtk;

			numBuls++;

			shootCools = 0.175f;
		}

		// numBuls reaches 3 after the third bullet, which ends the burst; Patrol clears it when
		// the next burst starts.
		if (numBuls > 2)
		{
			attackCools = 4.5f;
			curState = states.patrol;
		}
	}

	public override void Patrol ()
	{
		if (parentPosse == null) 
		{
			// Leaders walk straight at the player until inside attackRange; followers trail their
			// parent by a deltaTime*followSpd fraction of the gap each frame while turning to face
			// the player.
			if (distance > attackRange)
			{
				transform.position = Vector3.MoveTowards (transform.position, player.transform.position, spd * Time.deltaTime);
			}
		} 
		else 
		{
			Vector3 vectorToTarget = player.transform.position - transform.position;
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.deltaTime * lerpSpd);
			transform.position = Vector3.Lerp (transform.position, parentPosse.transform.position, Time.deltaTime * followSpd);
		}
		if (distance <= attackRange)
		{
			if (attackCools <= 0)         
			{
				curState = states.attack;
				numBuls = 0;
			}
		}
	}

	public override void Die ()
	{
		anim.Play (enemyName + "Death");
		GetComponent <Collider2D> ().enabled = false;
		bod.velocity = Vector2.zero;
		Invoke ("Deactivate", deathAnim.length);
		// A freed child becomes a leader: its Patrol now chases the player and Update lets it
		// orbit.
		if (childPosse != null) 
		childPosse.parentPosse = null;
	}

	void Deactivate ()
	{
		// Pieces land at random within half a unit on x and y of the death spot. The total can
		// pass matterDrop by less than one small piece, since the small branch adds a whole piece
		// whatever is left.
		if (canDrop) {
			Vector3 pos = transform.position;
			// toDrop is reset on each enable, so matter drops once per death; a non-positive
			// matterAmt would keep the loop running forever.
			while (toDrop < matterDrop) {
				// The largest piece below what is still to drop.
				if (matterDrop - toDrop > bigMatter.matterAmt) {
					Instantiate (bigMatter.gameObject, pos + new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), 0f), Quaternion.identity);
					toDrop += bigMatter.matterAmt;
				} else if (matterDrop - toDrop > medMatter.matterAmt) {
					Instantiate (medMatter.gameObject, pos + new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), 0f), Quaternion.identity);
					toDrop += medMatter.matterAmt;
				} else {
					Instantiate (smallMatter.gameObject, pos + new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), 0f), Quaternion.identity);
					toDrop += smallMatter.matterAmt;
				}
			}
		}

		// Cleared so a reactivated instance does not trail its old parent.
		parentPosse = null;
		gameObject.SetActive (false);
	}

	void Update ()
	{
		// A dying enemy (Die turned its collider off) only waits for Deactivate.
		if (!col.enabled) return;

		// Edge-to-edge gap between the colliders, negative while they overlap.
		distance = col.Distance (playerCol).distance;

		switch (curState)
		{
		case states.patrol:
			Patrol ();
			break;
		case states.attack:
			Attack ();
			break;
		}

		if (distance > 100f)
		Die ();
		
		if (distance > attackRange) 
		{
			Vector3 vectorToTarget = player.transform.position - transform.position;
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.deltaTime * lerpSpd);
		}

		if (distance <= attackRange && parentPosse == null)
		{
			transform.RotateAround (player.transform.position, Vector3.forward, curOrbitSpd * Time.deltaTime);
		}

		// While positive, the timer falls by frame time and the buffed values and marker are used.
		// Once it has dropped to zero or below, the next frame restores the normal atk, orbit
		// speed and hidden marker.
		if (buffCools > 0)
		{
			buffCools -= Time.deltaTime;
			curAtk = buffAtk;
			curOrbitSpd = buffSpd;
			buffObj.SetActive (true);
		}
		else
		{
			curAtk = atk;
			curOrbitSpd = orbitSpd;
			buffObj.SetActive (false);
		}


		if (health <= 0)
		Die ();
		// Both timers fall after Attack has run, so a cooldown set this frame already shrinks at
		// the end of it.
		if (shootCools > 0)
		shootCools -= Time.deltaTime;

		if (attackCools > 0)
		attackCools -= Time.deltaTime;

	}

		public override void TakeDamage (float amt)
	{
		health -= amt;	
	}
}
