using UnityEngine;

public class UIDistanceController : MonoBehaviour
{
	// The default distance of gameobject from camera
	public float distance = -2f;
	
	void Start()
	{

	}
}
