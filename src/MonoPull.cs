/*
 * Keeps named object pools built from this object's children: each child is one pool, its first
 * child is the template and the remaining children are the starting objects. Pop hands out the
 * first inactive entry of a pool, cloning the template under the same parent when none is free,
 * and Return deactivates an object and marks it free again. Init must run before any other call,
 * and it also sets the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonoPull : MonoBehaviour {

    private class PullNode
    {
        public GameObject obj;
        public bool active;
    }
    private Dictionary<string, List<PullNode>> hash;

    private Dictionary<string, GameObject> templates;

    public static MonoPull Instance;

    public void Init()
    {
        Instance = this;
        hash = new Dictionary<string, List<PullNode>>();
        templates = new Dictionary<string, GameObject>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform nPool = transform.GetChild(i);

            hash.Add(nPool.name, new List<PullNode>());
            templates.Add(nPool.name, nPool.GetChild(0).gameObject);

            for (int j = 1; j < nPool.childCount; j++)
                hash[nPool.name].Add(new PullNode { obj = nPool.GetChild(j).gameObject });
        }
    }

    public GameObject Pop(string key)
    {
        // hash[key] throws for a pool name Init did not register.
        PullNode pN = hash[key].Find(x => !x.active);
        if (pN == null) pN = Extend(key);

        pN.active = true;
        pN.obj.SetActive(true);

        return pN.obj;
    }

    public void Return(GameObject obj, string key)
    {
        PullNode pN = hash[key].Find(x => x.obj == obj);
        pN.active = false;
        pN.obj.SetActive(false);
    }

    public void Return(GameObject obj)
    {
        // Finds the pool by scanning every pool for the object; First throws if no pool holds it.
        string key = hash.First(x => x.Value.Find(y => y.obj == obj) != null).Key;
        Return(obj, key);
    }

    private PullNode Extend(string key)
    {
        GameObject newobj = Instantiate(templates[key]);
        newobj.transform.SetParent(templates[key].transform.parent);

        PullNode pN = new PullNode { obj = newobj };
        hash[key].Add(pN);

        return pN;
    }
}
