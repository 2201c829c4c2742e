/*
 * Component holding a serialized list of named entries, each carrying its own list of Vector3
 * positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReordableListInReordableList : MonoBehaviour
{
    public List<MyList> myList;
}

[Serializable]
public class MyList
{
    public string        Name;
    public List<Vector3> positions;
}
