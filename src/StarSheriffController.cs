/*
 * Drives a shotgun enemy in a linked chain: when in range and off cooldown it fires two aimed
 * bullets in one frame, then waits 2.25 seconds before it may fire again. Update measures the
 * collider gap to the player each frame, runs Patrol or Attack by curState, applies or clears the
 * outside buff timer, then turns, orbits and counts down the cooldown. While buffed, bullets carry
 * double atk, the orbit is 1.5 times faster and buffObj is shown. Die, on zero health or a gap
 * over 100 units, disables the collider, frees the child and schedules Deactivate to drop matter
 * and hide the object.
 */
using UnityEngine;


public class StarSheriffController : StarPosseController 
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

	public GameObject projectile;
	public GameObject projSpawn;
	
	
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
		
		buffSpd = orbitSpd * 1.5f;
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
		// Both shots leave from the same point toward the same target, each with its own random
		// spread of up to 14 degrees, so the pair fans out within a cone up to 28 degrees wide.
		for (int i = 0; i < 2; i ++)
		{
			Vector3 vectorToTarget = player.transform.position - transform.position;
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
			// The -90 degree turn points the bullet's up axis, rather than its x axis, at the
			// player.
			GameObject bulletClone = Instantiate (projectile, projSpawn.transform.position, q * Quaternion.Euler (0, 0, -90) * Quaternion.Euler (0f, 0f, Random.Range (-14f, 14f)));
			
			bulletClone.GetComponent <EnemyBulletController> ().atk = curAtk;
		}

		// The whole attack happens in one frame, so the state returns to patrol at once and the
		// cooldown starts right away.
		attackCools = 2.25f;
		curState = states.patrol;
	}

	public override void Patrol ()
	{
		if (parentPosse == null) 
		{
			if (distance > attackRange)
			{
				transform.position = Vector3.MoveTowards (transform.position, player.transform.position, spd * Time.deltaTime);
			}
		} 
		else 
		{
			Vector3 vectorToTarget = player.transform.position - transform.position;
			// Followers face 10 degrees past the player while trailing; a leader out of range gets
			// the plain angle from Update instead.
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg + 10f;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.deltaTime * lerpSpd);
			transform.position = Vector3.Lerp (transform.position, parentPosse.transform.position, Time.deltaTime * followSpd);
		}
		if (distance <= attackRange)
		{
			// An attack starts only when the enemy is in range and the cooldown is spent, so a
			// leader still closing in cannot fire.
			if (attackCools <= 0)         
			curState = states.attack;
		}
	}

	public override void Die ()
	{
		anim.Play (enemyName + "Death");
		GetComponent <Collider2D> ().enabled = false;
		bod.velocity = Vector2.zero;
		Invoke ("Deactivate", deathAnim.length);
		// The freed child becomes a leader: its Patrol now chases the player and Update lets it
		// orbit.
		if (childPosse != null) 
		childPosse.parentPosse = null;
	}

	void Deactivate ()
	{
		// canDrop comes from the base class; when it is false, the enemy disappears with no
		// matter. When it is true, each piece lands within half a unit of the death spot on x and
		// y.
		if (canDrop) {
			Vector3 pos = transform.position;
			// toDrop is reset on each enable, so matter drops once per death; a matterAmt of zero
			// or less would keep the loop from ending.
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

		// Gap between collider edges, negative while they overlap, so touching the player counts
		// as in range.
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

		// The buff is settled here before the orbit step, so the orbit below already uses the
		// speed chosen in this frame.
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

		// Health is read only here, so damage from TakeDamage ends the enemy no sooner than the
		// next Update.
		if (health <= 0)
		Die ();
		if (attackCools > 0)
		attackCools -= Time.deltaTime;

	}

		public override void TakeDamage (float amt)
	{
		health -= amt;	
	}
}
