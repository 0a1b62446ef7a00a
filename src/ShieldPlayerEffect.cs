using UnityEngine;

public class ShieldPlayerEffect : MonoBehaviour {

    public GameObject shieldObj;

    Material shieldMat;

    public Vector2 offset = new Vector2();

	// Use this for initialization
	void Awake () {
        shieldMat = shieldObj.GetComponent<Renderer>().sharedMaterial;
	}
	
	// Update is called once per frame
	void Update () {

        // The material is shared, so the offset applies to every renderer using it, every frame.
        shieldMat.SetTextureOffset("_AnimTex", offset);
                
         
	}
}
