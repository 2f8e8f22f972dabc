/*
 * Sets up the endless-mode pattern menu. Each child of Pattern becomes a clickable entry. A click
 * parses the entry's name as a PatternType, stores that pattern and loads the scene of the same
 * name. The entries' position tweens replay each time the menu opens.
 */
using UnityEngine;

public class wuJin : BaseView {
	public Transform Pattern;

	public override void Init ()
	{
		PlayerDB.Ins.selectedMode = GameMode.Endless;
		for (int i = 0; i < Pattern.childCount; i++) {
			UIEventListener.Get (Pattern.GetChild (i).gameObject).onClick = PatternSelect;
			Pattern.GetChild (i).GetComponent<TweenPosition> ().ResetToBeginning ();
		}
		Invoke ("ResetTw", 0.3f);
	}
	public void ResetTw ()
	{
		for (int i = 0; i < Pattern.childCount; i++) {
			Pattern.GetChild (i).GetComponent<TweenPosition> ().PlayForward ();
		}
	}

	public void PatternSelect (GameObject go)
	{
		
		// Each child's name must be an integer string, because int.Parse throws on anything else.
		PlayerDB.Ins.SelectedPattern=(PatternType)int.Parse(go.name);
		PlayerDB.LoadScene (((PatternType)int.Parse(go.name)).ToString ());
	}

	public void BackClick ()
	{
		ViewManager.Ins.Show<mainView> ();
	}
}
