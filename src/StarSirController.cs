/*
 * Drives an enemy in a linked chain that throws a pot: when in range and off cooldown it spawns
 * one projectile with a random spin and a flight direction aimed at the player, then waits 4
 * seconds. Update measures the collider gap to the player, runs Patrol or Attack by curState,
 * applies or clears the outside buff timer, then turns, orbits and counts down the cooldown. While
 * buffed, it orbits 1.5 times faster, passes double atk to its pots and shows buffObj. Die, on
 * zero health or a gap over 100 units, disables the collider, frees the child and schedules
 * Deactivate to drop matter and hide the object.
 */
using UnityEngine;


public class StarSirController : StarPosseController 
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
	public float slamSpd;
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
		// The float Range includes both ends, so inspector values of 30 and 40 give a maximum from
		// 30 to 41, kept for every later activation.
		maxHealth = (Random.Range (maxHealthLow, maxHealthHigh + 1f));
		matterDrop = (Random.Range (matterLow, matterHigh));
		// Set before any attack, so a buff from a neighbour applies from the start.
		buffSpd = orbitSpd * 1.5f;
		buffAtk = atk * 2f;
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
		Vector3 vectorToTarget = player.transform.position - transform.position;
		float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
		Quaternion q = Quaternion.AngleAxis (angle, Vector3.forward);
		// The spawn rotation is a whole angle from 0 to 359, because the int Range leaves out its
		// maximum, and it is not tied to the aim; the aim is passed separately as dir.
		GameObject bulletClone = Instantiate (projectile, projSpawn.transform.position, Quaternion.Euler (0, 0, Random.Range (0, 360)));
		bulletClone.GetComponent <PotController> ().atk = curAtk;
		// AngleAxis followed by -90 degrees turns Vector2.up into the unit vector toward the
		// player, with up to 6 degrees of random error; a player straight to the right gives angle
		// 0 and a dir of about (1, 0).
		bulletClone.GetComponent <PotController> ().dir = q * Quaternion.Euler (0, 0, -90) * Quaternion.Euler (0f, 0f, Random.Range (-6f, 6f))  * Vector2.up;
		// One pot per attack; the state returns to patrol in the same frame, and 4 seconds must
		// pass before the next throw.
		attackCools = 4f;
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
			// Followers face 10 degrees past the player while easing toward their parent at
			// followSpd; leaders walk straight at the player until inside attackRange.
			float angle = Mathf.Atan2 (vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg + 10f;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.AngleAxis (angle, Vector3.forward), Time.deltaTime * lerpSpd);
			transform.position = Vector3.Lerp (transform.position, parentPosse.transform.position, Time.deltaTime * followSpd);
		}
		if (distance <= attackRange)
		{
			// A throw starts only when the enemy is in range and the cooldown is spent, so a
			// leader still closing in cannot attack.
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
		if (canDrop) {
			// Worked example with pieces of 10, 5 and 1 and 12 to drop: 12 is more than 10, so a
			// big piece falls; the 2 left then become two small pieces.
			Vector3 pos = transform.position;
			// toDrop is reset on each enable, so matter drops once per death; matterAmt must be
			// positive or the loop never ends.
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

		// Gap between collider edges, negative while they overlap, so contact counts as in range.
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

		if (buffCools > 0)
		{
			buffCools -= Time.deltaTime;
			// Attack gives curAtk to the pot, so a buffed pot hits twice as hard.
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
			// RotateAround carries the enemy around the player at curOrbitSpd degrees per second
			// and turns it by the same angle; followers skip this and keep trailing their parent.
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
