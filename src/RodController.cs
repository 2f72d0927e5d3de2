using UnityEngine;

/// <summary>
/// Draws a beam from the rod to where the mouse was at enable time. The end points stay fixed, and
/// the beam lasts half a second.
/// </summary>
public class RodController : MonoBehaviour
{
    public Material material;   // Material component from which the scrolling will be implemented

    // Scrolling speed
    public float scrollX;
    public float scrollY;

    private LineRenderer line;  // Rod's line renderer
    public float minLength;     // Minimum width
    public float maxLength;     // Maximum width

    private void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        // Scroll rod's texture 
        float x = Time.time * scrollX;
        float y = Time.time * scrollY;

        // Changes whichever material is assigned, so every renderer sharing it scrolls too.
        material.mainTextureOffset = new Vector2(x, y);
    }

    private void OnEnable()
    {
        // Needs a camera tagged MainCamera. The conversion to Vector2 drops z, so the far end sits
        // at z 0.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);    // Get the position of the mouse

        line.SetPosition(0, transform.position);    // Setting the first position of the linerenderer to the rod's position
        line.SetPosition(1, mousePos);              // Setting the second position to the mouse's
        // A float between minLength and maxLength, applied to the start width only.
        line.startWidth = Random.Range(minLength, maxLength);       // Set random start width
        
        Invoke("Disable", .5f);     // Invoke disable after a short amount of time
    }

    private void OnDisable()
    {
        CancelInvoke();     // Cancel invokes
    }

    private void Disable()
    {
        gameObject.SetActive(false);    // Deactivate rod line
    }

    private void RaycastForDmg()
    {

    }
}
