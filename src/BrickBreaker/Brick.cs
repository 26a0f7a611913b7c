/*
 * Deactivates its brick as soon as a ball reports a hit.
 */
using UnityEngine;

namespace BrickBreaker {
	public class Brick : MonoBehaviour {

		// Use this for initialization
		void Start () {

		}

    public void OnBallHit(Ball ball) {
      gameObject.SetActive(false);
    }

	}
}
