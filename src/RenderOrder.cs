/*
 * Reassigns this object's material render queue from order on every frame.
 */
using UnityEngine;


public class RenderOrder : MonoBehaviour
{
	public int order = 3000;
	

	void Start ()
	{
		
	}
	
	void Update ()
	{	
		renderer.material.renderQueue = order;
	}
}
