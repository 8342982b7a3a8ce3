/*
 * Hides this object at start when Percent.CrossPromotion.isNOTEURegion returns true.
 */
using UnityEngine;

public class PravicySelfCheck : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
		if(Percent.CrossPromotion.isNOTEURegion())
        {
            gameObject.SetActive(false);
        }	
	}
}
