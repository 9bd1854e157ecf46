/*
 * Shows the details of whichever level the selection window reports. It subscribes to
 * OnSelectionChange while enabled, stores the level passed in, and redraws the name, difficulty
 * sprites, thumbnail and objective text from it.
 */
using UnityEngine;

public class LevelInformationWindow : MonoBehaviour {

    public static readonly string DIFFICULTY_ON_SPRITE_NAME = "vitality_score_on";
    public static readonly string DIFFICULTY_OFF_SPRITE_NAME = "vitality_score_off";
    
    public LevelSelectionWindow levelSelectionWindow;

    public UILabel levelName;
    public UILabel missionLabel;
    public UITexture levelThumbnail;
    public Transform difficultyTable;

    protected LevelAssetDescription _currentLevel;

    protected void OnEnable()
    {
        levelSelectionWindow.OnSelectionChange += HandleOnSelectionChange;
    }

    protected void OnDisable()
    {
        // Unsubscribing is skipped outside play mode and when the window reference is null or
        // already destroyed.
        if(Application.isPlaying && levelSelectionWindow != null)
            levelSelectionWindow.OnSelectionChange -= HandleOnSelectionChange;
    }

    protected void HandleOnSelectionChange(LevelAssetDescription level)
    {
        _currentLevel = level;
        UpdateLevelInformation();
    }

    protected void UpdateLevelInformation()
    {
        levelName.text = _currentLevel.levelName;

        // The loop starts at child 1, so child 0 is never changed, and child i is lit when i <=
        // difficulty. For difficulty 2 with five children, children 1 and 2 are on and children 3
        // and 4 are off.
        for (int i = 1, count = difficultyTable.childCount; i < count; i++)
        {
            Transform child = difficultyTable.GetChild(i);
            UISprite sprite = child.GetComponent<UISprite>();

            if (i <= _currentLevel.difficulty)
                sprite.spriteName = DIFFICULTY_ON_SPRITE_NAME;
            else
                sprite.spriteName = DIFFICULTY_OFF_SPRITE_NAME;
            
            sprite.MakePixelPerfect();
        }

        levelThumbnail.mainTexture = _currentLevel.thumbnail;
        missionLabel.text = LevelAssetDescription.GetMissionMessage(_currentLevel);
    }
}
