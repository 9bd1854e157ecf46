/*
 * Fills a table with one thumbnail per level and reports the chosen level. After each enable, the
 * next Update starts a coroutine that loads and orders the level assets once, has LevelManager
 * check them, rebuilds the thumbnails sized to the panel and clicks the first one. Thumbnail
 * clicks come back through HandleOnLevelSelected, which stores the level and raises
 * OnSelectionChange.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class LevelSelectionWindow : MonoBehaviour
{
    public static readonly string LEVEL_RESOURCE_PATH = "Levels/";

    public UITable levelTable;
    public GameObject levelThumbnailPrefab;
    public UIScrollView scrollView;
    public GameObject dragListener;

    protected List<LevelAssetDescription> _allLevels = null;
    protected LevelAssetDescription _selectedLevel;
    protected bool _isPopulated = false;

    public event LevelThumbnail.LevelThumbnailSelectionHandler OnSelectionChange;

	protected void Update () 
    {
	    if(!_isPopulated)
            PopulateWindow();
	}

    /// <summary>
    /// Resetting the flag makes every re-enable rebuild the grid, while the already loaded level
    /// list is kept.
    /// </summary>
    protected void OnEnable()
    {
        _isPopulated = false;
    }

    public LevelAssetDescription GetSelectedLevel()
    {
        return _selectedLevel;
    }

    protected void HandleOnLevelSelected(LevelAssetDescription levelAssetDescription)
    {
        _selectedLevel = levelAssetDescription;
        if (OnSelectionChange != null)
            OnSelectionChange(levelAssetDescription);
    }

    protected void PopulateWindow()
    {
        StartCoroutine(PopulateWindowCoroutine());
        _isPopulated = true;
    }

    protected IEnumerator PopulateWindowCoroutine()
    {
        if (_allLevels == null)
            LoadAllLevels();
       
        LevelManager.Instance.CheckLevels(_allLevels);

        TransformExtensions.DestroyAllChildren(levelTable.transform);

        // Destroyed children are removed at the end of the frame. Waiting here keeps them from
        // being counted when SelectLevel walks the table's children.
        yield return new WaitForEndOfFrame();

        // The width per column is the panel width minus padding on both sides of each column,
        // split evenly and rounded down. A 600 wide panel with padding 10 and 3 columns gives (600
        // - 40) / 3 = 186.
        int widthForLevels = Mathf.FloorToInt((scrollView.panel.width - levelTable.padding.x*(levelTable.columns + 1))/levelTable.columns);

        foreach (LevelAssetDescription level in _allLevels)
        {
            GameObject newLevel = NGUITools.AddChild(levelTable.gameObject, levelThumbnailPrefab);
            
            LevelThumbnail levelThumbnail = newLevel.GetComponent<LevelThumbnail>();
            levelThumbnail.SetLevelAssetDescription(level);
            levelThumbnail.SetWidth(widthForLevels);
            UIDragScrollView newLevelDragScrollView = newLevel.GetComponent<UIDragScrollView>();
            newLevelDragScrollView.scrollView = scrollView;
            levelThumbnail.OnLevelSelected += HandleOnLevelSelected;
        }

        yield return new WaitForEndOfFrame();

        levelTable.Reposition();
        // Index 0 is the first level in sorted order. With no levels, nothing is selected.
        SelectLevel(0);
    }

    protected void LoadAllLevels()
    {
        string[] logData = { Application.loadedLevelName, "dynamic load of /All LevelAssetDescription. LevelSelectionWindow", "LevelSelectionWindow.cs" };
        CSVLogger.Log(logData);
        Debug.Log(string.Format("LOG({0}): dynamic load of /All LevelAssetDescription. LevelSelectionWindow",Application.loadedLevelName));
        Object[] loadedLevels = Resources.LoadAll(LEVEL_RESOURCE_PATH, typeof(LevelAssetDescription));
        _allLevels = new List<LevelAssetDescription>();
        foreach (Object loadedLevel in loadedLevels)
        {
            LevelAssetDescription level = loadedLevel as LevelAssetDescription;
            _allLevels.Add(level);
        }
        SortLevels(ref _allLevels);
    }

    /// <summary>
    /// Rebuilds the list in the order LevelManager gives by name. A level whose name is not in that
    /// order is left out, and a name that matches several levels adds each of them.
    /// </summary>
    protected void SortLevels(ref List<LevelAssetDescription> levels)
    {
        string[] levelsInOrder = LevelManager.Instance.GetLevelsInOrder();

        List<LevelAssetDescription> sortedLevels = new List<LevelAssetDescription>();
        foreach (string levelName in levelsInOrder)
        {
            foreach (var l in levels)
            {
                if (levelName == l.levelName)
                {
                    sortedLevels.Add(l);
                }
            }
            
        }

        levels = sortedLevels;
    }

    protected void SelectLevel(int level)
    {
        for (int i = 0, count = levelTable.transform.childCount; i < count; i++)
        {
            var child = levelTable.transform.GetChild(i);
            var levelThumb = child.GetComponent<LevelThumbnail>();
            levelThumb.UpdateLevelThumbnail();
            if(i == level)
            {
                // SendMessage reaches the thumbnail's protected OnClick, which marks it selected
                // and raises the selection event just as a real click does.
                child.SendMessage("OnClick");
            }
            else
            {
                levelThumb.SetSelected(false);
            }
        }
    }
}
