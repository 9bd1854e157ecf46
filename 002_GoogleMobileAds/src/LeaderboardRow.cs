/*
 * Displays one leaderboard entry as rank, user and score labels, coloured differently for the
 * current user. The row widget is either sized directly or stretched across a scroll view, and it
 * reports its height for scroll positioning.
 */
using UnityEngine;

[RequireComponent (typeof(UIWidget))]
public class LeaderboardRow : MonoBehaviour
{
	public UIWidget userWidget;
	public UILabel rankLabel;
	public UILabel userLabel;
	public UILabel scoreLabel;
	
	public Color currentUserColor;
	public Color normalUserColor;
	
	public int userAreaWidth;
	
	protected UIWidget _widget;
	protected UIScrollView _scrollView;
	
	protected void Awake()
	{
		// RequireComponent ensures the UIWidget exists. The width, anchor and height methods use
		// this cached reference, so they must not run before Awake.
		_widget = this.gameObject.GetComponent<UIWidget>();
		
	}
	
	protected void Start()
	{
		
	}
	
	public void SetRank( int rank )
	{
		rankLabel.text = rank.ToString() ;
	}
	
	public void SetUser( string user )
	{
		userLabel.text = user;
	}
	
	public void SetScore( int score )
	{
		scoreLabel.text = score.ToString();
	}
	
	public void SetCurrentUser( bool isCurrentUser )
	{
		if( isCurrentUser )
		{
			rankLabel.color = currentUserColor;
			userLabel.color = currentUserColor;
			scoreLabel.color = currentUserColor;
		}
		else
		{
			rankLabel.color = normalUserColor;
			userLabel.color = normalUserColor;
			scoreLabel.color = normalUserColor;
		}
	}
	
	public void SetWidth( int width )
	{
		_widget.width = width;
	}
	
	public void SetScrollView( UIScrollView scrollView )
	{
		_scrollView = scrollView ;
	
		// Pins the left edge to the scroll view's left (relative 0) and the right edge to its
		// right (relative 1), so the row spans the full width.
		_widget.leftAnchor.target = _scrollView.transform ;
		_widget.rightAnchor.target = _scrollView.transform ;
	
		_widget.leftAnchor.relative = 0f ;
		_widget.leftAnchor.absolute = 0;
		
		_widget.rightAnchor.relative = 1f ;
		_widget.rightAnchor.absolute = 0;
	}
	
	public int GetHeight()
	{
		return _widget.height;
	}
}
