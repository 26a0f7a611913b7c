/*
 * Pulses the object's scale up to 1.5 times its starting size and back once per second.
 */
using UnityEngine;

public class BallPathScript : MonoBehaviour {

	public SpriteRenderer sprite;
	private Vector3 scaleSource;
	private float IndexPath;

	public void Awake()
	{
		sprite = this.GetComponent<SpriteRenderer>();
		scaleSource = this.transform.localScale;
	}

	public void SetIndex(int index)
	{
		IndexPath = index;
	}

	void Update () {

		float timeMultiple = 0.1f;
		// Index 3 shifts the phase 0.3 seconds ahead, so consecutive indices peak one after
		// another.
		float timeSetter = 0f - (timeMultiple * IndexPath);
		float t = (Time.time - timeSetter) % 1;

		if (t < 0.5f)
		{
			transform.localScale = Vector3.Lerp(scaleSource, scaleSource * 1.5f, t * 2);
		}
		else
		{
			transform.localScale = Vector3.Lerp(scaleSource * 1.5f, scaleSource, (t - 0.5f) * 2);
		}
	}
}
