/*
 * Each frame reads the speedy, acceleration or jump value of the character shown in the store. The
 * bar's x scale is set to that value, and the star is placed 108 units to the left of it.
 */
using UnityEngine;

public class UIBar : MonoBehaviour {
    Transform bar, star;
    public enum type { speedy, acceleration, jump };
    public type tipo=type.acceleration;
	public float barValue= 220f;
    float passo = 0;
	// Use this for initialization
	void Start () {
        // Both children are looked up once by name, and Update depends on both being present.
        bar = transform.Find("Barra");
		star = transform.Find("Estrela");
	}
	
	// Update is called once per frame
	void Update () {
        
        if (tipo == type.speedy) barValue = StoreManager.instance.charactersDisplay[StoreManager.instance.current_character].speedy;
        else if (tipo == type.acceleration) barValue = StoreManager.instance.charactersDisplay[StoreManager.instance.current_character].acceleration;
        else if (tipo == type.jump) barValue = StoreManager.instance.charactersDisplay[StoreManager.instance.current_character].jump;

			bar.localScale = new Vector3(barValue , bar.localScale.y, bar.localScale.z);
			// Example: barValue 220 scales the bar to 220 and puts the star at x 112.
			star.transform.localPosition = new Vector3(barValue-108, star.transform.localPosition.y, star.transform.localPosition.z);
	}
}
