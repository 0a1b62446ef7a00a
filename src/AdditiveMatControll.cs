/*
 * Every frame, copies the inspector tint color into the target object's material through the
 * shader's _TintColor property.
 */
using UnityEngine;

public class AdditiveMatControll : MonoBehaviour {

    public GameObject obj;
    public Color tintColor;
    Material mat;
	// Use this for initialization
	void Start () 
    {
        mat = obj.GetComponent<Renderer>().material;
	}

    void Update()
    {
        mat.SetColor("_TintColor", tintColor);
    }
}
