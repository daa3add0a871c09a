/*
 * Spawns one copy of UpgradeItem after tTime seconds and passes it the decremented Count.
 */
using UnityEngine;

public class upgradeScript : MonoBehaviour {

    public GameObject UpgradeItem;
    public int Count;

    private float timer;
    public float tTime;

    bool spawned;
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
        if (!spawned)
        {
            if (timer > tTime)
            {
                timer = 0;
                Spawn();
            }
            else
                timer += Time.deltaTime;
        }
	}

    void Spawn() {
        spawned = true;
        if (Count > 0) {
            GameObject obj = Instantiate(UpgradeItem, transform.position, Quaternion.identity) as GameObject;
            Count--;
            // If UpgradeItem carries this script, copies chain: Count 3 gives copies holding 2, 1
            // and 0, the last spawns nothing, three copies in all.
            obj.GetComponent<upgradeScript>().Count = Count;
        }
    }
}
