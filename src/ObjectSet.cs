/*
 * Serializable wrapper for a GameObject array, so it can be nested in serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectSet
{
    public GameObject[] objects;
}
