/*
 * Every half second, Update instantiates one coin prefab at each listed spawn point and parents it
 * under this object. Each coin gets a random gravity scale, so the coins fall at different speeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinSlider : MonoBehaviour {

    public List<Transform> coinInstantiateTransforms;
    public GameObject coinPrefab;

    private float nextTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(Time.time > nextTime)
        {
            InstantiateCoin();
            // nextTime starts at 0, so the first batch spawns on the first frame where Time.time
            // is above zero.
            nextTime = Time.time + 0.5f;
        }
    }

    private void InstantiateCoin()
    {
        foreach(Transform each in coinInstantiateTransforms)
        {
            GameObject go = (GameObject)Instantiate(coinPrefab, each.position, Quaternion.identity);
            go.transform.SetParent(this.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            // This is the int overload of Random.Range, so the gravity scale is a whole number
            // from 20 to 79.
            go.GetComponent<Rigidbody2D>().gravityScale = Random.Range(20, 80);
        }
    }
}
