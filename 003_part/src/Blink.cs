/*
 * Every five seconds, starting two seconds in, swaps the renderer's material to shutEyes and
 * restores eyes 0.2 seconds later.
 */
using UnityEngine;
 
[System.Serializable]
 public class Blink : MonoBehaviour {

   public Material eyes;
 	public Material shutEyes;


 	public void Start() {
 		InvokeRepeating("blink", 2, 5);
 	}
   
 	public void blink() {
 		GetComponent<Renderer>().material = shutEyes;
 		Invoke("unblink", 0.2f);
 	}
   
 	public void unblink() {
 		GetComponent<Renderer>().material = eyes;
 	}
 }
