using UnityEngine;

/// <summary>
/// Moves the menu camera toward its target each frame and stops exactly on it; the menu's Quit
/// button waits until the camera stands there.
/// </summary>
public class CamMenuFX : MonoBehaviour {
	public Transform To;
	public float speed = 5;
	
	void Update() {
		transform.position = Vector3.MoveTowards(transform.position, To.position, speed * Time.deltaTime);
	}
}
