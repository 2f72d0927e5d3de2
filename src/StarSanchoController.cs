/*
 * Drives one enemy in a linked chain whose attack fires nothing and instead sets the buff timer on
 * up to two neighbours on each side of it. Update measures the collider gap to the player each
 * frame, runs Patrol or Attack by curState, then turns, orbits and counts down the attack
 * cooldown. Patrol moves to Attack when the enemy is in range and off cooldown, and Attack sends
 * it straight back. Die is reached from Update on zero health or a gap over 100 units; it turns
 * the collider off, frees the child and schedules Deactivate, which drops matter and hides the
 * object.
 */
using UnityEngine;


public class StarSanchoController : StarPosseController 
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
	
	public float spd;
	public float lerpSpd;
	public float uiLerpSpd;
	public AnimationClip deathAnim;
	private float distance;
	
	public float orbitSpd;

	public float attackRange = 4f;

	private float buffSpd;
	private float buffAtk;

	private Collider2D col;
	private Collider2D playerCol;

	private float toDrop = 0f;

	public float buffTime = 3f;

	void Awake ()
	{
		player = FindObjectOfType<PlayerController> ();
		bod = GetComponent <Rigidbody2D> ();
		anim = GetComponent <Animator> ();
		col = GetComponent <Collider2D> ();
		playerCol = player.GetComponent <Collider2D> ();
		// Rolled once in Awake, not on enable, so a reactivated instance keeps the same maximum;
		// the float Range includes both ends, so a low of 10 and a high of 20 give a value from 10
		// to 21.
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
		// Reaches the child and grandchild here and the parent and grandparent below, not itself;
		// each gets buffTime seconds, overwriting any timer it had.
		if (childPosse != null) 
		{
			childPosse.buffCools = buffTime;
			if (childPosse.childPosse != null)
			childPosse.childPosse.buffCools = buffTime;
		}
		if (parentPosse != null)
		{
			parentPosse.buffCools = buffTime;
			if (parentPosse.parentPosse != null)
			parentPosse.parentPosse.buffCools = buffTime;
		}
		// Attack lasts a single frame: the buff goes out once, then 8 to 12 seconds must pass
		// before Patrol can switch back to Attack.
		attackCools = (Random.Range (8f, 12f));
		curState = states.patrol;
	}

	public override void Patrol ()
	{
		// A leader (no parent) closes on the player at spd and stops once inside attackRange. A
		// follower instead eases toward its parent by a deltaTime*followSpd share of the gap each
		// frame; with followSpd 5 at 60 frames per second, that is about 8% of the gap.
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
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.deltaTime * lerpSpd);
			transform.position = Vector3.Lerp (transform.position, parentPosse.transform.position, Time.deltaTime * followSpd);
		}
		if (distance <= attackRange)
		{
			if (attackCools <= 0)         
			{
				curState = states.attack;
			}
		}
	}

	public override void Die ()
	{
		anim.Play (enemyName + "Death");
		GetComponent <Collider2D> ().enabled = false;
		bod.velocity = Vector2.zero;
		// Deactivate waits for the death clip to finish; Update calls Die once.
		Invoke ("Deactivate", deathAnim.length);
		// The freed child now has no parent, so its own Patrol makes it chase the player as a
		// leader.
		if (childPosse != null) 
		childPosse.parentPosse = null;
	}

	void Deactivate ()
	{
		// Worked example with pieces of 10, 5 and 1: a drop of 23 gives a big piece (13 left),
		// another big (3 left), then three small. A drop of exactly 10 gives a medium and then
		// five small, because the tests are strict.
		if (canDrop) {
			Vector3 pos = transform.position;
			// toDrop is reset on each enable, so matter drops once per death. Each pass adds at
			// least one piece, so a matterAmt of zero or less would never end the loop.
			while (toDrop < matterDrop) {
				// Size goes by the amount still to drop: the largest piece below it.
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

		// Cleared so a reactivated instance starts out as a leader rather than trailing its old
		// parent.
		parentPosse = null;
		gameObject.SetActive (false);
	}

	void Update ()
	{
		// A dying enemy (Die turned its collider off) only waits for Deactivate.
		if (!col.enabled) return;

		// Gap between the two colliders' edges, not their centres; it goes negative when they
		// overlap, which still counts as in range.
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

		// Straying over 100 units takes the same death path, with the drop included when canDrop
		// is set.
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
			// RotateAround carries the enemy around the player at orbitSpd degrees per second and
			// turns it by the same angle; followers skip this and keep trailing their parent.
			transform.RotateAround (player.transform.position, Vector3.forward, orbitSpd * Time.deltaTime);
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
