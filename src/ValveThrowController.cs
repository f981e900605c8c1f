/*
 * Moves a thrown valve along its local negative z axis at valveFwSpeed per second and destroys it
 * after one scaled second.
 */
using System.Collections;
using UnityEngine;

public class ValveThrowController : MonoBehaviour {
	
	public int valveFwSpeed;
	
	void Start () {
		StartCoroutine (DestroyValve ());
	}

	void Update () {
		transform.Translate (0, 0, -valveFwSpeed*Time.deltaTime);
		
	}
	
	IEnumerator DestroyValve () {
		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}
}
