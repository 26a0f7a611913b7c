/*
 * Publishes itself as the shared instnace in Awake, then fits an 11 by 15 brick grid between the
 * scene's LeftEdge, RightEdge and TopEdge objects by resizing BrickPrefab and cloning it once per
 * cell.
 */
using UnityEngine;

namespace BrickBreaker {
	public class BricksHandler : MonoBehaviour {

    public const int XCount = 11;
    public const int YCount = 15;
    public static BricksHandler instnace = null;

    public GameObject BrickPrefab;
    public Vector2 BrickSize;

    public float WorldWidth;

		// Use this for initialization
		void Awake() {
      instnace = this;
      Create();
		}

    public void Create() {
      CreateBricks();
    }

    private void CreateBricks() {
      GameObject rightEdge = GameObject.Find("RightEdge");
      GameObject leftEdge = GameObject.Find("LeftEdge");
      GameObject topEdge = GameObject.Find("TopEdge");

      WorldWidth = rightEdge.transform.position.x - leftEdge.transform.position.x;
      float top = topEdge.transform.position.y;

      BrickSize.x = WorldWidth / XCount;
      // Bricks are twice as wide as tall; edges 11 apart give 1 by 0.5.
      BrickSize.y = BrickSize.x / 2f;

      Vector3 size = BrickPrefab.transform.localScale;
      size.x *= BrickSize.x / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
      size.y *= BrickSize.y / BrickPrefab.GetComponent<SpriteRenderer>().bounds.size.y;
      // Rescales the prefab itself, so every clone inherits the fitted size.
      BrickPrefab.transform.localScale = size;

      for (int x = 0; x < XCount; x++) {
        for (int y = 0; y < YCount; y++) {
          GameObject brick = Instantiate(BrickPrefab);
          // Columns start at -WorldWidth/2, centring the grid on x = 0; rows hang down from top,
          // offset half a brick to place centres.
          brick.transform.position = new Vector3(
              (x * BrickSize.x) - (WorldWidth / 2f) + ( BrickSize.x/ 2f),
              top - (y * BrickSize.y) - (BrickSize.y / 2f),
              0f);
          brick.SetActive(true);
        }
      }

    }

  }
}
