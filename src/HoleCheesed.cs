/*
 * When a collider tagged RatPlayer enters while PlayerCollision.meterCheese is above zero, this
 * mutes the child audio, stops the child particles and reveals queijoFilho, which is hidden at
 * Start.
 */
using UnityEngine;

public class HoleCheesed : MonoBehaviour {

		public GameObject queijoFilho;
		
		void Start ()
		{
				queijoFilho.SetActive (false);
		}


		void OnTriggerEnter(Collider other)
		{

				if(other.gameObject.CompareTag("RatPlayer") && PlayerCollision.meterCheese > 0)
				{
						GetComponentInChildren<AudioSource>().mute = true;
						GetComponentInChildren<ParticleSystem>().enableEmission = false;
						queijoFilho.SetActive (true);

				}


		}

}
