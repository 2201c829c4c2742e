/*
 * Shows one mission object per level. Init hides every entry in setActiveObj and then, only in the
 * chosen game mode, shows the entry at index missionLevel - 1. Editor context-menu commands
 * rebuild the list, either from existing children sorted by the number in their names or from 15
 * new empty numbered children.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class SetObjActiveOnLevel : MonoBehaviour
{
	public GameMode Regime;
	public GameObject[] setActiveObj; 
	public GameObject FinishPrefab;
	public TaskController TaskCTRL;
	void Awake()
	{
		Init();
	}

	public void Init()
	{
		foreach(var obj in setActiveObj)
		{
			if(obj)
			{
				obj.SetActive(false);
			} 
		}

		if (PlayerData.GameMode != Regime)
			return;

		// Example: missionLevel 3 with 5 entries shows index 2; when missionLevel is above the
		// array length, everything stays hidden.
		if (setActiveObj.Length > 0 & setActiveObj.Length >= PlayerData.missionLevel)
		{
			if (setActiveObj[PlayerData.missionLevel - 1] != null)
			{
				setActiveObj[PlayerData.missionLevel - 1].SetActive(true);
			}
		}

	}

	[ContextMenu("DestroyOldMission")]
	void DestroyOldMission()
	{
		// Goes from the last child down, so destroying a child does not shift the indices still to
		// be visited.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			var go = transform.GetChild(i).gameObject;
			// DestroyImmediate is used because these commands run from the editor menu, outside
			// play mode.
			DestroyImmediate(go);
		}
	}

	[ContextMenu("InitSetActiveObj")]
	public	void InitSetActiveObj()
	{
		// Sorting first makes array index i hold the child numbered i + 1.
		Sort();

		setActiveObj = new GameObject[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			setActiveObj[i] = transform.GetChild(i).gameObject;
		}
	}

	[ContextMenu("InstatuateSetActiveObj")]
	public void InstatuateSetActiveObj()
	{
		DestroyOldMission();
		int length = 15;

		setActiveObj = new GameObject[length];
		for (int i = 0; i < length; i++)
		{
			GameObject go = new GameObject();
			// Produces names such as " (1)", which Sort's regex reads back as 1.
			go.name = string.Format(" ({0})", i + 1);
			go.transform.SetParent(transform);
			setActiveObj[i] = go;
		}
	}

	void DestroyObjByName(GameObject go,  params string[]Names)
	{
		foreach (var name in Names)
		{
			var res = go.transform.Find(name);
			if (res)
			{
				DestroyImmediate(res.gameObject);
			}
		}
	}

	[ContextMenu("Sort")]
	public void Sort()
	{
		Dictionary<int, Transform> go_By_Numb = new Dictionary<int, Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			var child = transform.GetChild(i);
			// Takes the first run of digits, so "Stage 2 (12)" gives 2; a name without digits
			// makes int.Parse throw, and a repeated number makes Add throw.
			string str_numb = Regex.Match(child.name, @"[0-9]+").Value;
			int numb = int.Parse(str_numb);
			go_By_Numb.Add(numb, child);
		}

		// Placing each number first, from highest to lowest, leaves children ordered 1,2,3...; this
		// expects names numbered from 1 up to childCount, or the lookup throws.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			go_By_Numb[i + 1].SetAsFirstSibling();
		}
	} 
}
