using UnityEngine;

public class playerAnim : MonoBehaviour {

	public GameObject ball;

	/// <summary>
	/// The kick clip's event: pushes the ball with the charge ballScript built while the screen was
	/// held, then sets the charge back to 0 so the next shot charges from nothing.
	/// </summary>
	void kick()
	{
		ballScript shot = ball.GetComponent<ballScript>();
		ball.GetComponent<Rigidbody>().AddForce(shot.speedX, shot.speedY, 0);
		shot.speedX = 0;
		shot.speedY = 0;
	}
}
