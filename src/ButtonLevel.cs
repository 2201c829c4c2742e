/*
 * Configures one level-select button: Set binds its click to a level and locks it, and the Open
 * setter later switches clickability, sprite and label together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLevel : MonoBehaviour {

	public Sprite OpenLevel;
	public Sprite ClosedLevel;
	public Image img;
	public Text LevelText;
	public Button btn;
	public bool Opened;
	public bool Open
	{
		set{
			Opened = value;
			btn.interactable = Opened;
			img.sprite = Opened ? OpenLevel : ClosedLevel;
			LevelText.enabled = Opened;
		}
	}
	public void Set (int Level, MenuController mc){
		btn = GetComponent<Button>();
		btn.onClick.AddListener(delegate {
			mc.LoadLevel(Level);
		});
		LevelText = GetComponentInChildren<Text>();
		string s = Level.ToString();
		LevelText.text = s;
		name = s;
		img = GetComponent<Image>();
		transform.localScale = Vector3.one;
		// Set assigns btn, img and LevelText before this line, so the setter works on found
		// components.
		Open = false;
	}
}
