using UnityEngine;
using UnityEngine.UI;

public class CopyVolumeFromSlider : MonoBehaviour {

    AudioSource audioSource;
    public Slider slider;

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>(); 
	}
	
	// Update is called once per frame
	void Update () {
        // Needs an AudioSource on this object; volume follows the slider every frame.
        audioSource.volume = slider.value;
	}
}
