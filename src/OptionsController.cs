/*
 * Slider callbacks that write each slider's value into the "MasterVol" parameter of its own mixer,
 * music and sound separately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
public class OptionsController : MonoBehaviour
{
    public Slider musicSlider, soundSlider;
    public AudioMixer musicMixer, soundMixer;

    public void ChangeMusicVolume()
    {
        musicMixer.SetFloat("MasterVol", musicSlider.value);
    }

    public void ChangeSoundVolume()
    {
        soundMixer.SetFloat("MasterVol", soundSlider.value);
    }
}
