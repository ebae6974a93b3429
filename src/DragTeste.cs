/*
 * Logs DRAG each time an OnDrag message reaches this object.
 */
using UnityEngine;

public class DragTeste : MonoBehaviour 
{
	void OnDrag(Vector2 delta)
	{
		print ("DRAG");
	}
}
