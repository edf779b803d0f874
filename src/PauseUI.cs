/// <summary>
/// 최종수정일 : 2023-12-20
/// 일시정지UI
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A pause screen with a close button and a return-to-title button, whose labels are refilled from
/// the localization manager whenever Notify runs. Closing runs the exit callback from Init and
/// restores the previous back-button action. Returning to title stops world time, disables the
/// player, moves the player beside the save point, hides the listed in-game panels and the game
/// camera, then shows the home title UI.
/// </summary>
public class PauseUI : MonoBehaviour, ILocalizationObsever
{
    // X버튼
    public Button exitButton;
    // 타이틀로 버튼
    public Button TitleButton;
    // 일시정지 제목
    public Text titleText;
    // 일시정지 컨텐츠
    public Text contentsText;
    // 일시정지 타이틀 버튼 텍스트
    public Text titleButtonText;
    private UnityEngine.Events.UnityAction exitAction;
    private void Awake()
    {
        exitButton.onClick.AddListener(ExitButtonEvent);
        TitleButton.onClick.AddListener(TitleButtonEvent);
        // Notify is called right after registering so the labels are filled even before any
        // language change is reported.
        LocalizationManager.instance.registerObserver(this);
        // enum에 저장된 언어로 초기화
        Notify();
    }
    private void OnEnable()
    {
        // Each time the pause screen is shown, the device back button is routed to
        // ExitButtonEvent, replacing the action active before.
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }
    public void Init(UnityEngine.Events.UnityAction exitAction)
    {
        this.exitAction = exitAction;
    }
    // 언어 변경 이벤트
    public void Notify()
    {
        titleText.text = LocalizationManager.instance.GetLocalizedValue("PAUSE_UI_TITLE");
        contentsText.text = LocalizationManager.instance.GetLocalizedValue("PAUSE_UI_CONTENTS");
        titleButtonText.text = LocalizationManager.instance.GetLocalizedValue("PAUSE_UI_TITLE_BUTTON");
    }
    private void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Init must have set exitAction before this runs; the callback runs before the previous
        // back-button action is restored.
        exitAction();
        BackButtonManager.instance.SetPreviousAction();
        gameObject.SetActive(false);
    }
    private void TitleButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // 로드 상태 비활성
        WorldManager.instance.IsLoadedData = false;

        WorldManager.instance.StopTime();
        WorldManager.instance.player.enabled = false;
        SavePoint savePoint = SavePointUpgradeManager.instance.savePoint;
        // The player is placed at the save point's position plus the system offset, e.g. a save
        // point at (10, 2) with offsets (1.5, 0) puts the player at (11.5, 2).
        SystemItem system = GameData.instance.GetSystem();
        // 세이브 포인트 기준 플레이어 간격
        Vector2 savePointPosition = new Vector2(system.playerSavePointIntervalX, system.playerSavePointIntervalY);
        // 저장 된 복귀 지점으로 이동 시킴
        WorldManager.instance.Player.transform.position = new Vector2(savePoint.transform.position.x + savePointPosition.x,
                                                                    savePoint.transform.position.y + savePointPosition.y);

        WorldManager.instance.player.enabled = false;
        // The panels below are hidden so none of them stay open over the title screen.
        CanvasManager.instance.savePointUpgradeUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueFavorUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueEffectUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueSelectUI.gameObject.SetActive(false);
        CanvasManager.instance.dialoguePresentUI.gameObject.SetActive(false);
        CanvasManager.instance.dialogueBackgroundUI.gameObject.SetActive(false);
        CanvasManager.instance.itemUsePopUpUI.gameObject.SetActive(false);
        CanvasManager.instance.toastPopUpUI.gameObject.SetActive(false);
        CanvasManager.instance.settingUI.gameObject.SetActive(false);
        CanvasManager.instance.underAttackUI.gameObject.SetActive(false);
        CanvasManager.instance.npcLikeListUI.gameObject.SetActive(false);
        CanvasManager.instance.popUpUI.gameObject.SetActive(false);
        CanvasManager.instance.gameUI.gameObject.SetActive(false);
        GameCamera.instance.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // The title UI is shown last; its OnEnable reloads world data, turns the background camera
        // on and plays the home background music.
        CanvasManager.instance.homeTitleUI.gameObject.SetActive(true);
    }
}
