/*
 * An EnemyController whose patrol, attack, death, damage and update handlers have no effect.
 */
using UnityEngine;

public class SunController : EnemyController
{
    void Awake()
    {

    }

    public override void Patrol()
    {
    }

    public override void Attack()
    {
    }


    public override void Die()
    {
    }

    public override void TakeDamage(float amt)
    {

    }

    private void Update()
    {
    }
}
