/*
 * Recolours every Image on this object and its children with the entry in Colors picked by the
 * slider value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderColor : MonoBehaviour {

    public Color32[] Colors;
    Slider slider;
    Image[] images;
    
    void Awake()
    {
        slider = GetComponent<Slider>();
        images = gameObject.GetComponentsInChildren<Image>();
    }

	public void changeColor()
    {
        // Truncates, so 2.7 picks Colors[2]; Colors needs an entry for each whole value.
        int i = (int)slider.value;
        foreach (Image im in images)
        {
            im.color = Colors[i];
        }
    }
}
