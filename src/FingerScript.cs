/*
 * A hint finger bobs up and down for as long as its GameObject stays enabled. It moves 20 units
 * along transform.up from its recorded starting local position and back, taking one second each
 * way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FingerScript : MonoBehaviour {

    Vector3 StartPos;

	void Start () {
        StartPos = transform.localPosition;
	}

    void OnEnable()
    {
        StartCoroutine(MoveFinger());
    }

    IEnumerator MoveFinger()
    {
        // On the first enable, OnEnable runs before Start, so waiting one frame lets Start record
        // StartPos before it is used.
        yield return null;
        Vector3 bottomPos = StartPos;
        Vector3 topPos = StartPos + transform.up * 20;

        float startTime = Time.time;
        float normalize = 0;
        float speed = 1;
        transform.localPosition = bottomPos;
        while (true)
        {
            normalize = 0;
            startTime = Time.time;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localPosition = Vector3.Lerp(bottomPos, topPos, normalize);
                yield return true;
            }
            normalize = 0;
            startTime = Time.time;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localPosition = Vector3.Lerp(topPos, bottomPos, normalize);
                yield return true;
            }
        }
    }
}
