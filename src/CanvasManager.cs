/*
 * Keeps one object that lasts across scene loads and whose public fields hold the game's UI
 * screens, so other scripts reach any screen through the static instance. A later copy destroys
 * its own game object in Awake.
 */
using UnityEngine;

/// <summary>
/// Holds every UI screen so any script can reach it; one instance survives scene loads.
/// </summary>
public class CanvasManager : MonoBehaviour
{
    #region Field
    /// <summary>
    /// Set in Awake by the first copy. Other scripts read screens as CanvasManager.instance.x, so
    /// this is null until that Awake has run.
    /// </summary>
    public static CanvasManager instance = null;

    public CutSceneDialogueUI cutSceneDialogueUI;
    public CutSceneDialougeSkipUI cutSceneDialougeSkipUI;
    public DialogueBackgroundUI dialogueBackgroundUI;
    public DialogueUI dialogueUI;
    public DialogueSelectUI dialogueSelectUI;
    public DialoguePresentUI dialoguePresentUI;
    public DialogueFavorUI dialogueFavorUI;
    public DialogueEffectUI dialogueEffectUI;
    public HomeTitleUI homeTitleUI;
    public EndingCollectionUI endingCollectionUI;
    public EndingUI endingUI;
    public NpcLikeListUI npcLikeListUI;
    public SettingUI settingUI;
    public PauseUI pauseUI;
    public PopUpUI popUpUI;
    public GameObject loading;
    public FadeInFadeOutUI fadeInFadeOutUI;
    public TutorialUI tutorialUI;
    public CreditsUI creditsUI;
    public ApplicaitonQuitUI applicaitonQuitUI;
    public SaveCloudUI saveCloudUI;
    public SaveWarning saveWarning;
    public ToastPopUpUI toastPopUpUI;
    public UnderAttackUI underAttackUI;
    public ItemUsePopUpUI itemUsePopUpUI;
    public SavePointUpgradeUI savePointUpgradeUI;
    public GameUI gameUI;
    public SleepUI sleepUI;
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
            // A later copy, such as one made by loading the scene again, is destroyed so that
            // instance keeps pointing to the first.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
    #endregion
}
