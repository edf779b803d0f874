using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows one cut scene at a time from the prefabs named by CutSceneItem.objectFileName and runs the
/// caller's action when it ends.
/// </summary>
public class CutSceneManager : MonoBehaviour
{
    #region Field
    public static CutSceneManager instance = null;
    public CutSceneItem CutSceneItem { get; private set; }

    public GameObject[] cutScenePrefabs;

    private Dictionary<string, GameObject> cutScenePrefabDic = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> cutScenePool = new Dictionary<string, GameObject>();
    private GameObject cutScene;
    private UnityAction endAction;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        // singleton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        Util.ArrayToDictionary(cutScenePrefabs, cutScenePrefabDic);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The item is set before the scene is shown, because CutScene.OnEnable reads it.
    /// </summary>
    public void LoadCutScene(string cutSceneId, UnityAction endAction)
    {
        CutSceneItem = GameData.instance.CutSceneDic[cutSceneId];
        this.endAction = endAction;

        if (!cutScenePool.ContainsKey(CutSceneItem.objectFileName))
        {
            GameObject newCutScene = Instantiate(cutScenePrefabDic[CutSceneItem.objectFileName]);
            newCutScene.SetActive(false);
            cutScenePool.Add(CutSceneItem.objectFileName, newCutScene);
        }
        cutScene = cutScenePool[CutSceneItem.objectFileName];
        cutScene.transform.position = new Vector2(CutSceneItem.x, CutSceneItem.y);
        SetActiveScene(true);
    }

    public void SetActiveScene(bool isActive)
    {
        cutScene.SetActive(isActive);
        CanvasManager.instance.cutSceneDialougeSkipUI.gameObject.SetActive(isActive);
        if (!isActive)
        {
            CanvasManager.instance.cutSceneDialogueUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both the skip control and the animation end the scene; the action runs only once.
    /// </summary>
    public void EndCutScene()
    {
        UnityAction action = endAction;
        endAction = delegate { return; };
        action();
    }
    #endregion
}
