using UnityEngine;

public class destroy : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removes objects that fall below y = -20 so they stop piling up.
		if(transform.position.y < -20)
		{
			Destroy(gameObject);
		}
	}
}
