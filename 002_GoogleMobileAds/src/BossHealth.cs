/*
 * Draws a boss health bar by setting a sliced fill sprite to a share of its starting width. Once
 * that width drops below the atlas sprite's own width, it keeps the sprite at that width and
 * switches to a horizontal fill instead. It also tints the bar by level and lights one WeakPoint
 * per remaining weak point.
 */
using UnityEngine;

public class BossHealth : MonoBehaviour
{
	public UISprite fillSprite;
	public UITable weakPointsTable;
	public Color[] barColors;
	
	protected float _maxHealth;
	protected int _initialWidth;
	protected int _realSpriteWidth;
	
	protected void Awake()
	{
		_initialWidth = fillSprite.width;
		_realSpriteWidth = fillSprite.GetAtlasSprite().width ; // Actual size without white sheet
	}
	
	protected void OnEnable()
	{
		// Each enable restarts the bar at full width with the last colour in barColors.
		SetRelativeHealth( 1 );
		SetHealthLevel( barColors.Length - 1 );
	}
	
	
	public void SetMaxHealth( float maxHealth )
	{
		_maxHealth = maxHealth;
	}
	
	
	public void SetCurrentHealth( float currentHealth )
	{
		float relativeHealth = currentHealth / _maxHealth;
		
		// With initial width 200 and atlas width 40, 10% health gives 20. That is below 40, so the
		// sprite stays 40 wide with fillAmount 0.5.
		int newWidth = Mathf.CeilToInt( relativeHealth * _initialWidth );
		
		if( newWidth < _realSpriteWidth )
		{
			fillSprite.width = _realSpriteWidth ;
			fillSprite.type = UISprite.Type.Filled;
			float fillAmount = ( (float) newWidth ) / _realSpriteWidth;
			fillSprite.fillAmount = fillAmount;
		}
		else
		{
			fillSprite.width = newWidth;
			fillSprite.type = UISprite.Type.Sliced;
		}
	}
	
	public void SetRelativeHealth( float relativeHealth )
	{	
		int newWidth = Mathf.CeilToInt( relativeHealth * _initialWidth );
		
		if( newWidth < _realSpriteWidth )
		{
			fillSprite.width = _realSpriteWidth ;
			fillSprite.type = UISprite.Type.Filled;
			fillSprite.fillDirection = UISprite.FillDirection.Horizontal ;
			
			float fillAmount = (float) newWidth / (float) _realSpriteWidth;
			fillSprite.fillAmount = fillAmount;
		}
		else
		{
			fillSprite.width = newWidth;
			fillSprite.type = UISprite.Type.Sliced;
		}
	}
	
	public void SetHealthLevel( int level )
	{
		fillSprite.color = barColors[ level ];
	}
	
	
	public void SetCurrentWeakPoints( int currentWeakPoints )
	{
		Transform t = weakPointsTable.transform;
		int numWeakPoints = t.childCount ;
		
		// Children are taken in table order: with 3 children and currentWeakPoints 1, child 0 is
		// lit and children 1 and 2 are darkened.
		for( int i = 0; i < numWeakPoints; i++ )
		{
			Transform child = t.GetChild( i );
			WeakPoint w = child.GetComponent<WeakPoint>() ;
			
			if( i < currentWeakPoints )
			{
				w.Lighten();
			}
			else
			{
				w.Darken();
			}
		}
	}
}
