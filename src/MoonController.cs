/*
 * Declares an enemy type whose overrides and Unity callbacks all have empty bodies, so by itself
 * it does nothing.
 */
using UnityEngine;

public class MoonController : EnemyController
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

    // Update is called once per frame
    void Update()
    {
        
    }
}
