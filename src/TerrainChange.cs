/*
 * Editor tools for terrain trees. One thins the terrain's tree list, and another spawns a marker
 * object at each tree's world position tagged with its index. A third deletes those markers again.
 */
using UnityEngine;

public class TerrainChange : MonoBehaviour
{
    public GameObject objToDestoy;

    [ContextMenu("RemoveTree")]
    public void RemoveTree()
    {
        TerrainCollider terrainCollider = GetComponent<TerrainCollider>();
        TerrainData terrainData         = terrainCollider.terrainData;

        var treeInstances = new System.Collections.Generic.List<TreeInstance>();

        // Walks downward and keeps indices not divisible by 3, so with 7 trees the result is 5, 4,
        // 2, 1 in that order.
        for (int i = terrainData.treeInstanceCount - 1; i > 0; i--)
            if(i % 3 != 0)
                treeInstances.Add(terrainData.GetTreeInstance(i));

        terrainData.treeInstances = treeInstances.ToArray();
    }

    [ContextMenu("SetTreeToDestroy")]
    public void SetTreeToDestroy()
    {
        TerrainCollider terrainCollider = GetComponent<TerrainCollider>();
        TerrainData terrainData = terrainCollider.terrainData;

        System.Collections.Generic.List<TreeInstance> treeInstances = new System.Collections.Generic.List<TreeInstance>();

        var trees = new System.Collections.Generic.List<Vector3>();

        Terrain terrain = GetComponent<Terrain>();

        for (int i = 0; i < terrainData.treeInstanceCount; i++)
        {
            treeInstances.Add(terrainData.GetTreeInstance(i));
            // Tree positions are normalized to the terrain, so scaling by its size and adding its
            // origin gives world space, e.g. (0.5, 0, 0.25) on a 1000 by 600 by 1000 terrain at
            // the origin becomes (500, 0, 250).
            trees.Add(Vector3.Scale(treeInstances[i].position, terrain.terrainData.size) + terrain.transform.position);

            var go = Instantiate(objToDestoy);
            go.transform.position = trees[i];
            // The marker stores the tree's index so it can be matched back to the terrain's tree
            // list.
            go.GetComponent<TreeIds>().Id = i;
            go.transform.parent = transform;
        }
    }

    [ContextMenu("DeleteTreeToDestroy")]
    public void DeleteTreeToDestroy()
    {
        var go = GetComponentsInChildren<TreeIds>();
        for(int i = go.Length - 1; i >= 0; i--)
        {
            // DestroyImmediate is used so removal also works from the editor context menu.
            DestroyImmediate(go[i].gameObject);
        }
    }
}
