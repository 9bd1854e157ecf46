/*
 * Fills the rank, user and score labels of one leaderboard row through fixed child paths. When
 * clipping is enabled, each frame it sets this row's own panel alpha to 0 whenever clippingPanel
 * would need to move the row to keep it inside the clip area, and back to 1 otherwise.
 */
using UnityEngine;

public class UILeaderboardRow : MonoBehaviour {

	public void SetRank(int rank) {
		transform.Find("1AnchorRank/AnchorLabel/Panel/Label").GetComponent<UILabel>().text = rank.ToString();
	}
	
	public void SetUser(string user) {
		transform.Find("2AnchorUser/AnchorLabel/Panel/Label").GetComponent<UILabel>().text = user;
	}
	
	public void SetScore(int score) {
		transform.Find("3AnchorScore/AnchorLabel/Panel/Label").GetComponent<UILabel>().text = score.ToString();
	}

	public bool applyClipping;
	public UIPanel clippingPanel;
	
	private UIPanel _panel;
	
	private float _epsilon = 0.01f;
	
	// Use this for initialization
	void Start () {
		_panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {
		if (applyClipping && clippingPanel != null) {
			Bounds relativeWidgetBounds = NGUIMath.CalculateRelativeWidgetBounds(clippingPanel.transform, transform);
			Vector2 constraintOffset = clippingPanel.CalculateConstrainOffset(relativeWidgetBounds.min, relativeWidgetBounds.max);
			
			// The epsilon ignores tiny offsets, so a row sitting exactly at the edge stays
			// visible.
			if (constraintOffset.magnitude > _epsilon) {
				_panel.alpha = 0f;
			} else {
				_panel.alpha = 1f;
			}
		}
	}
}
