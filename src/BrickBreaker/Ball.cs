/*
 * Keeps the ball moving at Speed along its up direction; each physics step a ray one brick-height
 * long looks ahead on mask layers, and a hit reflects the ball, or for the paddle aims it by
 * offset, before contact. It needs BricksHandler.instnace with BrickSize already computed.
 */
using UnityEngine;

namespace BrickBreaker {
	public class Ball : MonoBehaviour {
		private Rigidbody2D Body;
		public float Speed;
		public LayerMask mask;

		private void OnEnable() {
      Body = GetComponent<Rigidbody2D>();
      Vector3 size = transform.localScale;
      size.x *= BricksHandler.instnace.BrickSize.y / GetComponent<SpriteRenderer>().bounds.size.x;
      size.y = size.x;
      transform.localScale = size;
      Body.velocity = transform.up * Speed;
		}

		void FixedUpdate() {
      RaycastHit2D hit = Physics2D.Raycast(
          transform.position, transform.up, BricksHandler.instnace.BrickSize.y, mask);
      if (hit.collider != null) {
				Vector3 rot = Vector3.Reflect(transform.up, hit.normal);
				transform.up = rot;
        if (hit.collider.tag == "Paddle") {
          Vector3 p = transform.position;
          // Paddle bounce ignores the normal: x leans by twice the offset from the paddle centre
          // and y is one unit away from the paddle, so a ball 0.5 right of centre goes (1, 1).
          p.x = Mathf.Abs(hit.transform.position.x - transform.position.x) * 2;
          p.x = transform.position.x > hit.transform.position.x ? p.x : -p.x;
          p.x += transform.position.x;
          p += hit.transform.position.y < transform.position.y ? Vector3.up : -Vector3.up;
          rot = p - transform.position;
        } else if (hit.collider.tag == "Brick") {
          hit.collider.GetComponent<Brick>().OnBallHit(this);
        }
        transform.up = rot;
        Body.velocity = transform.up * Speed;
			}
		}

    private void OnTriggerEnter2D(Collider2D col) {
    }
  }
}
