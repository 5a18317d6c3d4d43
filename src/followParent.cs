using UnityEngine;

public class followParent : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With no parent the object keeps its last position; otherwise it snaps to the parent each
		// frame.
		if (transform.parent == null)
			return;
		transform.position = transform.parent.position;
		
	}
}
