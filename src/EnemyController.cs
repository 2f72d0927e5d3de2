using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for all enemies: shared spawn, matter-drop and state-machine fields, with overridable
/// behaviour hooks.
/// </summary>
public abstract class EnemyController : MonoBehaviour
{ 
    public string enemyName;
    /// <summary>
    /// The higher the number the more likely it is to spawn.
    /// For example 0.5 is less likely to spawn than 0.9.
    /// </summary>
    [Range(0f, 1f)]
    public float spawnChance; 
    public int spawnScore = 10;

    public float matterLow;
    public float matterHigh;
    /// <summary>
    /// Each subclass rolls this from matterLow to matterHigh in Awake.
    /// </summary>
    public float matterDrop;

    public MatterController smallMatter;
    public MatterController medMatter;
    public MatterController bigMatter;
    /// <summary>
    /// Subclass Update methods dispatch on curState to Patrol or Attack.
    /// </summary>
    public enum states {patrol, attack};
    public states curState = states.patrol;
    public bool canDrop = true;
    private AudioSource src;
    public AudioClip snd;
    public virtual void Patrol() {}
    public virtual void Attack() {}
    public virtual void Die() {}
    public virtual void TakeDamage(float amt) {}
}
