using UnityEngine;

/// <summary>
/// Plays once per enable, then deactivates after the clip's length.
/// </summary>
public class MuzzleFlashController : MonoBehaviour
{
    private Animator anim;  // Animations controller
    public AnimationClip animClip;  // Animation clip
    private Vector3 startSize;  // Original scale of the muzzle flash
    private PlayerController player;    // Player object

    private void Awake()
    {
        player = FindObjectOfType<PlayerController>();
        anim = GetComponent<Animator>();
        startSize = transform.localScale;
    }

    private void OnEnable()
    {
        // Set the scale of the object by adding player and enemy object (so it is not too small)
        transform.localScale = startSize + player.transform.localScale;
        // Integer overload: whole degrees 0 to 359.
        transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));  // Set random rotation
        Invoke("Disable", animClip.length);     // Deactivate after animation is done
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate
    }

    private void OnDisable()
    {
        CancelInvoke();     // Cancel any invokes 
    }
}
