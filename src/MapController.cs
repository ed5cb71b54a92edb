/*
 * Collects the children tagged "mapSet" under the scene object "MapPool" and spawns random copies
 * of them into "ActiveMapsContainer" as the object this component sits on moves forward. Start
 * fills the candidate list and spawns the first copy at the origin. Each time this object enters a
 * collider tagged "enterTrigger", that trigger's parent becomes the current map set and the
 * trigger is destroyed. The next copy is then placed 500 units along x from that parent.
 * currentMapIndex carries over between spawns, so the same set is not picked twice in a row.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour {

    private GameObject activeMapsContainer;
    private GameObject mapPool;
    private GameObject currentMapSet;

    private Submarine submarine;
    private List<GameObject> maps = new List<GameObject>();
    private List<GameObject> activeMaps = new List<GameObject>();


    /// <summary>
    /// -1 matches no list index, so the first draw in getRandomMap is accepted at once.
    /// </summary>
    private int currentMapIndex = -1; //herhangi bir başlangıc map
    /// <summary>
    /// Stays zero for the first spawn and is recomputed in OnTriggerEnter before each later one.
    /// </summary>
    private Vector3 newMapSetPosition = Vector3.zero;
    /// <summary>
    /// Added to the current set's position, e.g. a set at (500,0,0) places the next at (1000,0,0).
    /// </summary>
    private Vector3 distanceBtwMaps = new Vector3(500, 0, 0); //distance between two mapSets

	// Use this for initialization
	void Start () {
        submarine = this.gameObject.GetComponent<Submarine>();
        mapPool = GameObject.Find("MapPool");
        activeMapsContainer = GameObject.Find("ActiveMapsContainer");

        for (int i = 0; i < mapPool.transform.childCount; i++)  {

            GameObject child = mapPool.transform.GetChild(i).gameObject;
            // Only tagged children become candidates; any other child of the pool is ignored.
            if (child.tag.Equals("mapSet"))
            {
                maps.Add(child);
            }

            
        }
        getRandomMap(); //ilk map
    }
	
	// Update is called once per frame
	void Update () {
       
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("enterTrigger")) {
            Debug.Log("Giriş yapıldı. " + collider.gameObject.name);
            Debug.Log("parent . " + collider.gameObject.transform.parent.gameObject.name);
            // The trigger is expected to be a direct child of its map set, so its parent gives the
            // position the next set is laid out from.
            currentMapSet = collider.gameObject.transform.parent.gameObject;
            Debug.Log("currentMapSet: " + currentMapSet.name + " - " + currentMapSet.transform.position);
            //trigger önceki map'ten kalan dummy object, artık yok edilmeli
            Destroy(collider.gameObject);
            newMapSetPosition = currentMapSet.transform.position + distanceBtwMaps;
            getRandomMap();
        }
        

    }

    void getRandomMap() 
    {
        //Random.Range inclusive min -> exclusive max
        int nextMapIndex = Random.Range(0, maps.Count);
        // Redraws until the index differs from the last pick, e.g. with three sets and last index
        // 1, a draw of 1 is retried until 0 or 2 comes up.
        while (currentMapIndex == nextMapIndex) {
            nextMapIndex = Random.Range(0, maps.Count);
        }
        currentMapIndex = nextMapIndex;
        
        GameObject newMapSet = maps[nextMapIndex];

        // The copy keeps the source's rotation and is parented under the container;
        // SetActive(true) follows because a clone takes the source's active state.
        GameObject newLoaded = Instantiate(newMapSet, newMapSetPosition,newMapSet.transform.rotation, activeMapsContainer.transform);
        newLoaded.SetActive(true);
    }
}
