using UnityEngine;

public class peg : MonoBehaviour {

	// A donut comes onto the peg
	void OnTriggerEnter (Collider other) {
		// The score counts donuts on the pegs right now; each exit takes back its entry.
		PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") + 1);
	}

	// A donut leaves the peg
	void OnTriggerExit (Collider other) {
		PlayerPrefs.SetInt ("score", PlayerPrefs.GetInt ("score") - 1);
	}
}
