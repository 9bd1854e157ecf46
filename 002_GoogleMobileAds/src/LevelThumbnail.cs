/*
 * Draws one level's tile and takes part in a single shared selection. The static
 * _selectedLevelThumbnail holds whichever tile was last marked selected, so a click first
 * deselects it, then marks this tile and raises OnLevelSelected with its level.
 * UpdateLevelThumbnail sets the picture, a status material and the completion star from the level
 * data.
 */
using UnityEngine;

public class LevelThumbnail : MonoBehaviour
{
    protected static LevelThumbnail _selectedLevelThumbnail = null;
    public static readonly string STAR_ON_SPRITE_NAME = "star_fill";
    public static readonly string STAR_OFF_SPRITE_NAME = "star_background";

    public UITexture thumbnail;
    public UISprite glowSprite;
    public UISprite starSprite;
    public UISprite starGlow;

    protected LevelAssetDescription _levelAssetDescription;
    protected Material _statusMaterial;

    public event LevelThumbnailSelectionHandler OnLevelSelected;

    public delegate void LevelThumbnailSelectionHandler(LevelAssetDescription level);
    

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnDestroy()
    {
        // Frees the material copy made in UpdateLevelThumbnail, which this tile owns.
        Destroy(_statusMaterial);
    }

    protected void OnClick()
    {
        ClearPreviousSelection();
        SetSelected(true);

        if(OnLevelSelected != null)
            OnLevelSelected(_levelAssetDescription);
    }

    public void SetLevelAssetDescription(LevelAssetDescription levelAssetDescription)
    {
        _levelAssetDescription = levelAssetDescription;
    }

    public void SetSelected(bool selected)
    {
        if(selected)
            _selectedLevelThumbnail = this;

        glowSprite.gameObject.SetActive(selected);
    }

    public void SetWidth(int width)
    {
        // Glow and star are switched on so their anchors update. SetSelected and
        // UpdateLevelThumbnail set them again later.
        glowSprite.gameObject.SetActive(true);
        starSprite.gameObject.SetActive(true);

        // Anchor offsets reduce the width. With width 186, a left offset of -4 and a right offset
        // of 4, the thumbnail gets 178.
        int leftAnchor = glowSprite.leftAnchor.absolute;
        if(leftAnchor < 0)
            width += leftAnchor;
        int rightAnchor = glowSprite.rightAnchor.absolute;
        if(rightAnchor > 0)
            width -= rightAnchor;

        thumbnail.SetWidthAR(width);

        glowSprite.UpdateAnchors();
        starSprite.UpdateAnchors();
        starGlow.UpdateAnchors();
    }

    public void UpdateLevelThumbnail(){
		Texture2D photo = _levelAssetDescription.thumbnail;
        thumbnail.mainTexture = photo;
		// The status enum becomes 1, 2 or 3 (PLAYED, NOT_PLAYED, LOCKED) for the shader. The
		// shared statusMat is written first and then copied, so each tile's copy keeps its own
		// level's values. The previous copy is destroyed first.
		int shaderState = (int)_levelAssetDescription.levelStatus;
		_levelAssetDescription.statusMat.SetFloat ("_estado", shaderState+1);
		_levelAssetDescription.statusMat.SetTexture("_foto_nivel", photo);
		Destroy(_statusMaterial);
		thumbnail.material = _statusMaterial = new Material(_levelAssetDescription.statusMat);

        LevelManager lm = LevelManager.Instance;

        // Completion is looked up by the upper-cased level name.
        bool isCompleted = lm.IsLevelCompleted(_levelAssetDescription.levelName.ToUpper());

        if (isCompleted)
        {
            starSprite.gameObject.SetActive(true);
        }
        else
        {
            starSprite.gameObject.SetActive(false);
        }
    }

    protected void UpdateAnchors()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.UpdateAnchors();
        }
    }

    public static LevelAssetDescription GetSelectedLevelThumbnail()
    {
        return _selectedLevelThumbnail._levelAssetDescription;
    }

    protected static void ClearPreviousSelection()
    {
        if(_selectedLevelThumbnail != null)
        {
            _selectedLevelThumbnail.SetSelected(false);
            _selectedLevelThumbnail = null;
        }
    }
}
