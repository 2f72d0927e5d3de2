/*
 * Draws an aiming line along this object's up axis, ending at the first collider within 15 units
 * or at full length. The loop starts in Awake and updates both ends every frame even while the
 * line is disabled, so enabling it shows a current line.
 */
using System.Collections;
using UnityEngine;

public class LaserSightController : MonoBehaviour
{
    private LineRenderer line;

    private void Awake()
    {
        line = GetComponent<LineRenderer>();

        StartLaserCoroutine();
        line.enabled = false;
    }

    public void StartLaserCoroutine()
    {
        StopCoroutine(FireLaser());
        StartCoroutine(FireLaser());
    }

    public IEnumerator FireLaser()
    {
        while (true)
        {
            {
                Ray2D ray = new Ray2D(transform.position, transform.up);
                RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, 15);

                line.SetPosition(0, ray.origin);

                if (hit.collider != null)
                {
                    line.SetPosition(1, hit.point);
                }
                else
                    line.SetPosition(1, ray.GetPoint(15));

                yield return null;
            }
        }
    }
}
