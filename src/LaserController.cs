/*
 * Fires a short-lived beam along this object's up axis. StartLaserCoroutine launches FireLaser,
 * which redraws the beam and applies damage every frame. Update counts down the cooldown and
 * shrinks the beam width until the line is hidden. The coroutine keeps running after the beam
 * disappears, so the width check in FireLaser is what stops the damage.
 */
using System.Collections;
using UnityEngine;

public class LaserController : MonoBehaviour
{
    public float atk = 0;
    public float maxSize = 0.325f;
    private LineRenderer line;
    public float laserCooldown;
    [HideInInspector]
    public float laserCools = 0f;
    public bool sizeIncrease = false;
    public float lerpSpd;
    public float slowLerpSpd;

    GameController cont;

    private void Awake()
    {
        cont = FindObjectOfType<GameController>();
        line = GetComponent<LineRenderer>();
        line.enabled = false;
    }

    public void StartLaserCoroutine()
    {
        // Requests made during the cooldown are ignored, and StopAllCoroutines ends the previous
        // beam loop so only one runs.
        if (laserCools <= 0)
        {
            StopAllCoroutines();
            StartCoroutine(FireLaser());
        }
    }

    private void Update()
    {
        if (laserCools > 0)
            laserCools -= Time.deltaTime;

        // Width moves toward zero by a fraction of its current value each frame: with the rate
        // times deltaTime at 0.1, 0.325 becomes 0.2925, then 0.263. The slower rate applies when
        // sizeIncrease is set.
        line.startWidth = Mathf.Lerp(line.startWidth, 0, sizeIncrease ? slowLerpSpd * Time.deltaTime : lerpSpd * Time.deltaTime);
        if (line.startWidth <= 0.00125f)
            line.enabled = false;
    }

    public IEnumerator FireLaser()
    {
        line.enabled = true;
        // The starting width is doubled when sizeIncrease is set.
        line.startWidth = sizeIncrease ? maxSize * 2 : maxSize;
        laserCools = laserCooldown;
        while (true)
        {
            Ray2D ray = new Ray2D(transform.position, transform.up);
            // The beam reaches 15 units; a miss is drawn to its end.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, 15);

            line.SetPosition(0, ray.origin);

            if (hit.collider != null)
            {
                // A Shield or Bullet hit leaves the end point where it was on the previous frame.
                if (!hit.collider.CompareTag("Shield") && !hit.collider.CompareTag("Bullet"))
                {
                    line.SetPosition(1, hit.point);
                }

                // Damage is dealt on every frame the enemy stays in the beam, until Update shrinks
                // the width to the cut-off.
                if (hit.collider.CompareTag("Enemy") && line.startWidth > 0.00125f)
                {
                    hit.collider.gameObject.GetComponent<EnemyController>().TakeDamage(atk);
                    HitObjController hitObject = cont.GetHitObj().GetComponent<HitObjController>();
                    hitObject.transform.position = line.GetPosition(1) + new Vector3(Random.Range(-0.3f, 0.3f), 0);
                    hitObject.SetText(Mathf.RoundToInt(atk), false);
                    hitObject.gameObject.SetActive(true);
                }
                if (hit.collider.CompareTag("Pot"))
                {
                    hit.collider.gameObject.SetActive(false);
                }
            }
            else
            {
                line.SetPosition(1, ray.GetPoint(15));
            }

            yield return null;
        }
    }
}
