/// <summary>
/// 최종수정일 : 2023-10-06
/// 기능 : 횟상하는 UI
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen with one button per NPC and two tabs, affection and dialogue log.
/// </summary>
public class NpcLikeListUI : MonoBehaviour
{
    // 버튼 ui 프리팹을
    public GameObject npcButtonUIPrefab;
    // 좋아하는 정도 탭의 버튼
    public Button likeInfoButton;
    // 대화 로그 탭의 버튼
    public Button dialogueLogButton;
    // 좋아하는 정보 탭의 버튼에 씌워지는 버튼
    public Button likeInfoButtonHighlight;
    // 대화 로그 탭의 버튼에 씌워지는 버튼
    public Button dialogueLogButtonHighlight;
    // x버튼
    public Button exitButton;
    // scroll view content panel
    public GameObject ContentPanel;
    // scroll view
    public ScrollRect buttonScroll;
    // 버튼 ui 부모 객체, scroll view의 content 역할을 한다.
    public GameObject buttonContent;
    // NPC 좋아하는 정도 UI
    public NpcLikeInfoUI npcLikeInfoUI;
    // NPC 로그 UI
    public NpcDialogueLogUI npcDialogueLogUI;
    // npc를 가지고 있는 리스트
    private List<NpcButtonUI> npcButtonUIList;
    // npcId
    private string npcId;
    // 좋아하는 정보 탭 선택 여부
    private bool isLikeInfo;
    // 대화 로그 탭 선택 여부
    private bool isDialogueLog;
    private UnityEngine.Events.UnityAction exitAction;
    // npcId 프로퍼티
    public string NpcId
    {
        get
        {
            return npcId;
        }
        set
        {
            npcId = value;
        }
    }
    // 좋아하는 정보 탭 프로퍼티
    public bool IsLikeInfo
    {
        get
        {
            return isLikeInfo;
        }
    }
    // 대화 로그 탭 프로퍼티
    public bool IsDialogueLog
    {
        get
        {
            return isDialogueLog;
        }
    }
    // ui 초기 상태로 만들기
    private void Awake()
    {
        exitButton.onClick.AddListener(ExitButtonEvent);
        likeInfoButton.onClick.AddListener(LikeInfoButtonEvent);
        dialogueLogButton.onClick.AddListener(DialogueButtonEvent);
        // // 좋아하는 정보 : true  일상 대화 : false
        UpdateTabButton(true, false);
        // This replaces any ScrollRect set in the inspector with the one on this object.
        buttonScroll = GetComponent<ScrollRect>();
        // 버튼 ui 를 목록으로 관리
        npcButtonUIList = Util.CreatePool<NpcButtonUI>(npcButtonUIPrefab, NpcManager.instance.NpcPool.Count);
        // npc 버튼 목록 초기화
        int index = 0;
        // npc 전체 목록에서 따로 저장해둔 키 값 목록을 순회하면서 각각을 버튼 ui 목록에 들어있는 npc 버튼 ui 개체들에 넣어줌
        foreach (var key in NpcManager.instance.NpcPool.Keys)
        {
            npcButtonUIList[index].Init();
            npcButtonUIList[index].UpdateNpcId(key);
            index++;
        }
        // 호감도 정보 초기화
        npcLikeInfoUI.Init();
        // 일상 대화 로그 초기화
        npcDialogueLogUI.Init();

    }
    // 활성화 되어있는 동안
    private void OnEnable()
    {
        // npc 탭 버튼 UI 갱신
        ScrollButtonUIInit();
        // npc 좋아하는 정도 탭 UI 갱신
        LikeInfoUIInit();
        // priority 0 => likeInfoUI , 1 => dialogueLogUI
        UpdateTabButton(true, false);
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }
    // 진입할 때 닫을때 실행될 액션 저장
    public void Init(UnityEngine.Events.UnityAction exitAction) 
    {
        // Must be set before the screen closes, since ExitButtonEvent calls it without a null
        // check.
        this.exitAction = exitAction; 
    }
    private void ScrollButtonUIInit()
    {
        // npc를 순회하면서 버튼만 전체 목록 개체에 버튼만 empty 객체 목록 다 하위 객체로 넣으면 이벤트 넣는 방식
        foreach (NpcButtonUI npcButton in npcButtonUIList)
        {
            // 초상화 설정
            Npc currentNpc = NpcManager.instance.NpcPool[npcButton.NpcId];
            // NPC 버튼 UI 여러개를 scroll view의 content인 buttonContent객체의 하위 객체로 넣으며 위치 초기화
            npcButton.gameObject.transform.SetParent(buttonContent.transform, false);
            npcButton.UpdatePortrait();
        }
    }
    // 좋아하는 정도 탭 UI 내부 전처리
    private void LikeInfoUIInit()
    {
        // Each opening starts on this NPC regardless of the one picked last time.
        npcId = "NPC_7";
        Npc currentNpc = NpcManager.instance.NpcPool[npcId];

        npcLikeInfoUI.gameObject.SetActive(true);
        // 에밀리 초상화를 보여주며 초기화
        npcLikeInfoUI.UpdateNpcId(npcId);
        npcLikeInfoUI.UpdateNpcInfo(GameData.instance.SpriteFileDic[currentNpc.GetPortraitSpriteId()],
                                                    currentNpc.LikeLevel,
                                                    currentNpc.LikeExp);
        // 좋아하는 정도 ui 내부에 사용 할 컨텐츠 버튼 갱신
        npcLikeInfoUI.UpdateArrangeItemButtons();
    }
    // 좋아하는 정보 탭 버튼 이벤트
    private void LikeInfoButtonEvent()
    {
        SoundManager.instance.PlayButton();
        UpdateTabButton(true, false);
        // Uses the last NPC picked by a button, or the default one.
        Npc currentNpc = NpcManager.instance.NpcPool[npcId];
        
        npcLikeInfoUI.gameObject.SetActive(isLikeInfo);
        npcDialogueLogUI.gameObject.SetActive(isDialogueLog);
        npcLikeInfoUI.UpdateNpcId(npcId);
        npcLikeInfoUI.UpdateNpcInfo(GameData.instance.SpriteFileDic[currentNpc.GetPortraitSpriteId()],
                                                    currentNpc.LikeLevel,
                                                    currentNpc.LikeExp);
        // 좋아하는 정도 ui 내부에 사용 할 컨텐츠 버튼 갱신
        npcLikeInfoUI.UpdateArrangeItemButtons();
    }

    // 대화 로그 탭 버튼 이벤트
    private void DialogueButtonEvent()
    {
        SoundManager.instance.PlayButton();
        UpdateTabButton(false, true);

        // Only one of the two panels is ever shown, because the tab flags are always opposite.
        npcLikeInfoUI.gameObject.SetActive(isLikeInfo);
        npcDialogueLogUI.gameObject.SetActive(isDialogueLog);
        npcDialogueLogUI.UpdateNpcId(npcId);
        npcDialogueLogUI.UpdateDialogueLog();
    }

    // x 버튼 이벤트
    private void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        npcLikeInfoUI.gameObject.SetActive(false);
        npcDialogueLogUI.gameObject.SetActive(false);
        exitAction();
        gameObject.SetActive(false);
        BackButtonManager.instance.SetPreviousAction();
    }

    // 탭버튼 종류별로 하이라이트 활성화
    private void UpdateTabButton(bool isLikeInfo, bool isDialogueLog)
    {
        // npc 탭 여부 저장
        this.isLikeInfo = isLikeInfo;
        this.isDialogueLog = isDialogueLog;
        //  true면 likeHighlight else daialogHighlight
        likeInfoButtonHighlight.gameObject.SetActive(isLikeInfo);
        dialogueLogButtonHighlight.gameObject.SetActive(isDialogueLog);
    }

}
