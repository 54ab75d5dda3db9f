/*
 * Places this object at a randomly chosen entry of allPaths on start and records that entry's name
 * as pathName on the FollowMovePath of the same object.
 */
using UnityEngine;

public class GetPath : MonoBehaviour {

    public GameObject[] allPaths;

    // Use this for initialization
    void Start()
    {
        // The integer overload excludes the maximum, so any index from 0 to Length - 1 can be
        // picked.
        int rand = Random.Range(0, allPaths.Length);
        transform.position = allPaths[rand].transform.position;
        FollowMovePath tFollow = GetComponent<FollowMovePath>();

        tFollow.pathName = allPaths[rand].name;
    }
}
