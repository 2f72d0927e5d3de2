/*
 * A pooled floating damage number. Enabling it plays "HitShow" and schedules Disable one second
 * later, which resets the text to empty white and deactivates it. Deactivating it early cancels
 * that pending call.
 */
using UnityEngine;
using TMPro;
public class HitObjController : MonoBehaviour
{
    Animator anim;
    TextMeshProUGUI hitText;

    void Awake()
    {
        hitText = GetComponentInChildren<TextMeshProUGUI>();
        anim = GetComponentInChildren<Animator>();
    }

    public void SetText(float num, bool crit)
    {
        hitText.text = num.ToString();
        hitText.color = crit ? Color.yellow : Color.white;
    }

    private void OnEnable()
    {
        Invoke("Disable", 1);
        anim.Play("HitShow");
    }

    void Disable()
    {
        hitText.text = "";
        hitText.color = Color.white;
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
