/*
 * Moves the object upward every frame, destroys it once it rises above y 21, and destroys any
 * Cheese, Hole or CheeseChili object it hits.
 */
using UnityEngine;

public class ObjMovement : MonoBehaviour {
	public float upMove;
	
	// Update is called once per frame
	void Update () {

		// The movement is frame-rate independent because upMove is in units per second.
		transform.Translate (Vector3.up * upMove * Time.deltaTime);
		if (this.transform.position.y > 21) {
						Destroy (this.gameObject);
				}
	
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.CompareTag("Cheese") || other.gameObject.CompareTag("Hole") || other.gameObject.CompareTag("CheeseChili"))
		{
			Destroy (other.gameObject);
		}
	}

}
