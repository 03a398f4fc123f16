/*
 * Activates one randomly chosen child on Start and leaves the others as they are.
 */
using UnityEngine;
 
public class RandomChildEnabler : MonoBehaviour
{
	private void Start()
	{
		int childCount = transform.childCount;
		if (childCount > 0)
		{
			int rndChild = Random.Range(0, childCount);
			transform.GetChild(rndChild).gameObject.SetActive(true);
		}
	}
}
