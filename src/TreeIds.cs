using UnityEngine;

public class TreeIds : MonoBehaviour {
	public int Id;
	private float glowDistance = 150;

	void Start()
	{
		// Harvest tasks only: trees within 150 units of the player get a highlight zone.
		if (GameManager.instance.taskController.currentTask.actionRequired == ItemType.Harvest && Vector3.Distance(GameManager.instance.playerTransform.position, this.transform.position) < glowDistance)
		{
			Instantiate(Resources.Load("GreenTreeZone"), this.transform, false);
		}
	}
}
