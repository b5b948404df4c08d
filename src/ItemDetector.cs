/*
 * Keeps a list of objects inside this trigger that carry PickableItem, and removes any object as
 * it leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDetector : MonoBehaviour {

    public List<GameObject> list = new List<GameObject>();

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<PickableItem>())
        {
            list.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        list.Remove(other.gameObject);
    }
}
