/*
 * Builds a short chain of star posse enemies: shortly after being enabled, each member may
 * instantiate the next one at its own position and link the pair through parentPosse and
 * childPosse. Members stay in the wave's enemy list while enabled. The numberInLine value set on
 * each new clone decides what that clone spawns in turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarPosseController : EnemyController
{
    public StarPosseController parentPosse;
    public StarPosseController childPosse;
    public float followSpd;
    public StarPosseController[] spawnablePosseMembers;
    public int numberInLine;
    public float buffCools;
    protected WaveController waveCont;
    private bool canSpawn = true;

    protected void OnEnable() {
        if(waveCont == null) waveCont = FindObjectOfType<WaveController>();
        waveCont.thisWavesEnemyList.Add(this);
        // A reused member keeps no Deactivate left from its last death.
        CancelInvoke();
        // The delay matters: Instantiate runs a clone's OnEnable before its spawner sets
        // numberInLine and parentPosse, so SpawnPosseBehind must wait to see those values.
        Invoke("SpawnPosseBehind", 0.1f);

        GetComponent<Collider2D>().enabled = true;

        canSpawn = true;

        if(parentPosse != null && parentPosse.gameObject.activeInHierarchy != true) {
            parentPosse = null;
        }
    }

    void OnDisable()
    {
    // Every disable counts as a kill, whatever caused it.
    waveCont.starPosseKills++;
    waveCont.thisWavesEnemyList.Remove(this);
    }

    /// <summary>
    /// The first and second members of the line each spawn
    /// a new star posse member behind them. Works the same as
    /// a train where each train car spawns the next one.
    /// </summary>
    public void SpawnPosseBehind() {
        if(canSpawn) {
            if(numberInLine == 0) {
            // The integer overload excludes 2, so the second member is one of the first two
            // prefabs, chosen at random.
            int i = UnityEngine.Random.Range(0, 2);
            StarPosseController clone = Instantiate(spawnablePosseMembers[i], transform.position, Quaternion.identity);
            clone.transform.position = transform.position;
            clone.transform.rotation = transform.rotation;
            // Numbers rise by one per link and only members numbered 0 and 1 spawn, so a line
            // holds at most three members.
            clone.numberInLine = numberInLine + 1;
            clone.parentPosse = this;
            childPosse = clone;
            }
            if (numberInLine == 1){
                if(parentPosse != null) {
                    // The third member is the second prefab when the leader's enemyName equals the
                    // first prefab's object name, and the first prefab otherwise.
                    if(parentPosse.enemyName == spawnablePosseMembers[0].name) {
                        StarPosseController clone = Instantiate(spawnablePosseMembers[1], transform.position, Quaternion.identity);
                        clone.transform.position = transform.position;
                        clone.transform.rotation = transform.rotation;
                        clone.numberInLine = numberInLine + 1;
                        clone.parentPosse = this;
                        childPosse = clone;
                    } else {
                        StarPosseController clone = Instantiate(spawnablePosseMembers[0], transform.position, Quaternion.identity);
                        clone.transform.position = transform.position;
                        clone.transform.rotation = transform.rotation;
                        clone.numberInLine = numberInLine + 1;
                        clone.parentPosse = this;
                        childPosse = clone;
                    }

                } 
            }
            canSpawn = false;
        }
    }
}
