/*
 * Shows a two-page help screen, tap controls then gyroscope controls. It picks the 4:3 or 16:9
 * texture widget from the main camera's aspect ratio and loads the matching page texture into it.
 * Initialize builds a lookup keyed by page prefix and ratio suffix, and SetHelpWindow joins the
 * current mode and ratio into that key. As a screen listener, it re-reads the camera rect and
 * swaps widget and texture when the screen size changes.
 */
using UnityEngine;
using System.Collections.Generic ;

public class HelpScreen : MonoBehaviour, ScreenListener {
	public UITexture texture_16_9;
	public UITexture texture_4_3;
	
	public Texture tapHelp_16_9;
	public Texture gyroHelp_16_9;
	
	public Texture tapHelp_4_3;
	public Texture gyroHelp_4_3;
	
	public UISprite nextButton;
	public UISprite exitButton;
	public MenuController menuController;
	
	protected Camera _mainCam;
	protected Rect _previousScreen;
	
	protected float _ar ;
	
	protected UITexture _targetTexture ;
	protected Dictionary<string, Texture> textures ;
	
	protected InputController _inputController ;
	
	protected bool _hasInitialized;
	
	protected SceneController _sceneController;
	
	protected HelpScreenMode _mode;
	
	protected enum HelpScreenMode
	{
		TAP,
		GYROSCOPE
	}
	
	protected void Awake () 
	{
		if( !_hasInitialized )
		{
			Initialize();
		}
	}
	
	protected void Start()
	{
		_sceneController.RegisterScreenListener( this );
	}
		
	protected void OnDestroy()
	{
		// This one is triggered in the editor too on OnDisable, so need this check to avoid errors
		if( Application.isPlaying && _sceneController != null )
		{
			_sceneController.DeRegisterScreenListener( this );
		}
	}
	
	
	/// <summary>
	/// Every enable starts on the tap page with only the next button visible.
	/// </summary>
	protected void OnEnable ()
	{
		_mode = HelpScreenMode.TAP;
		SetHelpWindow();
		nextButton.gameObject.SetActive( true );
		exitButton.gameObject.SetActive( false );
	}
	
	protected void HandleScreenChanged() 
	{
		_ar = _previousScreen.width / _previousScreen.height;
		
		if( _targetTexture != null )
		{
			// Hides the previous widget so only the one matching the current ratio is shown.
			_targetTexture.gameObject.SetActive ( false );
		}
		
		_targetTexture = GetTargetTexture();
		_targetTexture.gameObject.SetActive( true );
		
	}
	
	protected UITexture GetTargetTexture()
	{
		// An aspect of 1024/768 = 1.33 falls here, while 1920/1080 = 1.78 picks 16:9.
		// GetTextureSuffix uses the same threshold, so the key and the widget agree.
		if( _ar <= 4f / 3f )
		{
			return texture_4_3 ;
		}
		else
		{
			return texture_16_9 ;
		}
	}
	
	protected string GetTextureSuffix()
	{
		if( _ar <= 4f / 3f )
		{
			return "4_3";
		}
		else
		{
			return "16_9";
		}
	}
	
	protected string GetTexturePrefix()
	{
		switch(_mode)
		{
			case HelpScreenMode.GYROSCOPE:
				return "gyro";
			case HelpScreenMode.TAP:
				return "tap";
			default:
				return string.Empty;
		}
	}
	
	protected void Initialize()
	{
		_sceneController = SceneController.Instance;
		
		_mainCam = Camera.main;
		_previousScreen = _mainCam.pixelRect;
		
		_inputController = InputController.Instance;
		
		textures = new Dictionary<string, Texture >();
		textures.Add("tap_16_9", tapHelp_16_9);
		textures.Add("tap_4_3", tapHelp_4_3);
		textures.Add("gyro_16_9", gyroHelp_16_9);
		textures.Add("gyro_4_3", gyroHelp_4_3);
		
		HandleScreenChanged();
	}
	
	public void SetHelpWindow() 
	{
		if( !_hasInitialized )
		{
			Initialize();
		}
		
		// Gyroscope mode on a 16:9 screen builds "gyro_16_9".
		string textureKey = string.Format("{0}_{1}", GetTexturePrefix(),  GetTextureSuffix() );
		
		_targetTexture.mainTexture = textures[ textureKey ];
	}
	
	public void OnBack()
	{
		_mode = HelpScreenMode.TAP;
		SetHelpWindow();
		nextButton.gameObject.SetActive( true );
		exitButton.gameObject.SetActive( false );
	}
	
	public void OnNext()
	{
		_mode = HelpScreenMode.GYROSCOPE;
		SetHelpWindow();
		nextButton.gameObject.SetActive( false );
		exitButton.gameObject.SetActive( true );
		
		if( menuController != null )
		{
			menuController.SetCurrentLevel( MenuController.MenuLevel.HELP_GYRO );
		}
	}
	
	public void OnExit()
	{
		menuController.LoadLevel( MenuController.MenuLevel.MAIN );
	}
	
	public void OnScreenSizeChange( Vector2 newScreenSize )
	{
		// Re-reads the camera rect, since the aspect ratio is computed from it and not from
		// newScreenSize.
		_previousScreen = _mainCam.pixelRect;
		HandleScreenChanged();
		SetHelpWindow();
	}
}
