/*
 * A component with an empty Start that adds no behaviour.
 */
using UnityEngine;

public class TweenObj : MonoBehaviour {

	void Start () 
	{
	}
}
