/*
 * Prints twenty RandomPattern values on Start as padded binary beside their decimal value, for
 * example 5 as 0101.
 */
using UnityEngine;
 
public class RandomPatternTest : MonoBehaviour
{
	private void Start()
	{
		RandomPattern randomPattern = new RandomPattern ();
		for (int i =0; i < 20; i++){
			int r = randomPattern.GenerateRandom();
			string p =  System.Convert.ToString(r, 2).PadLeft(4, '0'); //pad to 4 to get "0011" from "11"
			Debug.Log(p + "  r:" + r);
		}
	}
	
	private void Update()
	{
	}
}
