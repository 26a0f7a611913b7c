/*
 * Holds scene-assigned prefabs, sprites and colors behind a static instance, and recycles copies
 * of prefabs. Get either returns an inactive copy of the given prefab or makes a new one, and
 * keeps every copy listed under its prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


public class ReferanceHandler : MonoBehaviour
{
    public static ReferanceHandler instance;
    /// <summary>
    /// Maps each prefab to the copies made from it. Entries leave a list only after they are
    /// destroyed.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();

    public GameObject debugSprite;

    public GameObject BallPrefab;


    public GameObject FireballTrail;
    public GameObject BombTrail;
    public GameObject BallTrail;

    public GameObject BubbleExplode;
    public GameObject BombExplode;
    public GameObject FireballExplode;

    public Sprite EditorEmpty;

    public Sprite[] Balls;
    public Sprite BallBlock;
    public Sprite BallIce;
    public Sprite BallCream;
    public Sprite BallQuestion;
    public Sprite BallSpike;
    public Sprite BallFireball;
    public Sprite BallBomb;

    public GameObject ScoreText;
    public Color[] TextColor;



    public Sprite[] Star;

    private void Awake()
    {
        instance = this;
    }

    public static GameObject Get(GameObject prefab)
    {
        return instance.internalGet(prefab);
    }

   

   

    private GameObject internalGet(GameObject prefab)
    {
        if (!Pool.ContainsKey(prefab))
        {
            Pool.Add(prefab, new List<GameObject>());
        }


        for (int i = Pool[prefab].Count - 1; i >= 0; i--)
        {
            if (Pool[prefab][i] != null)
            {
                // The first inactive copy found is returned without being activated. The caller
                // must activate it, or the next call returns the same object.
                if (!Pool[prefab][i].activeSelf)
                    return Pool[prefab][i];
            }
            else
            {
                // A destroyed copy compares equal to null under Unity's overload and is pruned
                // here. Going backwards keeps the index valid after the removal.
                Pool[prefab].Remove(Pool[prefab][i]);
            }
        }


        // No reusable copy exists, so a new one is created and listed so later calls can reuse it
        // once it is deactivated.
        GameObject newPrefab = Instantiate(prefab);
        Pool[prefab].Add(newPrefab);
        return newPrefab;
    }

}
