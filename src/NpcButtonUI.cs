/// <summary>
/// 최종수정일 : 2023-10-28
/// 기능 : Npc 버튼 기능
/// </summary>
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One portrait button per NPC in the list; Init must run before UpdateNpcId.
/// </summary>
public class NpcButtonUI : MonoBehaviour
{
    private string npcId;
    private Button npcButton;
    private Image portraitImage;
    // NPC의 고유 식별자를 저장하는 문자열 변수입니다. 각 NPC 버튼 UI 개체는 특정 NPC와 연결되어 있습니다.
    public string NpcId
    {
        get
        {
            return npcId;
        }
    }
    // UI 요소와 이벤트 핸들러 초기화
    public void Init()
    {
        npcButton = gameObject.GetComponent<Button>();
        portraitImage = gameObject.GetComponent<Image>();
        // Adds one more listener on each call, so Init must run only once per button.
        npcButton.onClick.AddListener(NpcButtonEvent);
    }
    // NPC의 고유 식별자(npcId)로 UI를 업데이트하고 NPC 초상화 이미지를 설정합니다.
    public void UpdateNpcId(string npcId)
    {
        this.npcId = npcId;
        // Throws if the id or its sprite name is missing from the dictionaries.
        portraitImage.sprite = GameData.instance.SpriteFileDic[GameData.instance.NpcDic[npcId].npcHeadPortrait];
    }
    // NPC 버튼의 초상화를 좋아하는 정도에 따라 변경 => 각 npc의 헤드포트레이트목록에 들어있는 head의 키값이 호감도 레벨 보다 높거나 같으면 그걸로 나타냄
    // !!! ISBLIND HEADPORARIT는 검은색으로 처리          
    public void UpdatePortrait()
    {
        // npc가져옴
        Npc currentNpc = NpcManager.instance.NpcPool[npcId];
        // npc에 저장된 딕셔너리 아이템을 순환하면서 키 값과 현재 종류와 비교
        foreach (int key in GameData.instance.NpcDic[npcId].npcHeadPortraitDictionary.Keys)
        {
            // 현재 npc가 가지고있는? 호감도가 npcDictionary키의 값이보다 같거나 작으면 그걸 보여줌
            if (currentNpc.LikeLevel <= key)
            {
                // isblind가 함수는 검지 아닌지 판단해서 화면 처리
                if(GameData.instance.NpcDic[npcId].npcHeadPortraitDictionary[key].isBlind)
                {
                    portraitImage.color = new Color(0, 0, 0, 1);
                    break;
                }
                else
                {
                    portraitImage.color = new Color(1, 1, 1, 1);
                    break;
                }

            }
            // 최대 레벨보다 높아도 마지막 아이템으로 이미지 설정하는 코드
            else if(currentNpc.LikeLevel > key)
            {
                // 딕셔너리의 마지막 요소를 배열로 만듬
                NpcHeadPortraitDictionaryItem[] items = GameData.instance.NpcDic[npcId].npcHeadPortraitDictionaryArrays;
                if (items[items.Length - 1].isBlind)
                {
                    portraitImage.color = new Color(0, 0, 0, 1);
                }
                else
                {
                    portraitImage.color = new Color(1, 1, 1, 1);
                }
            }
        }
    }
    private void NpcButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // npcItemInfoUI와 npcDialogueLogUI 를 조작하는 UI!!
        Npc currentNpc = NpcManager.instance.NpcPool[npcId];
        //  해당 탭 상태 체크
        if (CanvasManager.instance.npcLikeListUI.IsLikeInfo == true)
        {
            //  이벤트에 사용할 npc 갱신
            CanvasManager.instance.npcLikeListUI.NpcId = npcId;
            // 좋아하는 정도 ui에 사용할 npc id 갱신
            CanvasManager.instance.npcLikeListUI.npcLikeInfoUI.UpdateNpcId(npcId);
            // 좋아하는 정도 ui에 사용할 npc id 갱신
            CanvasManager.instance.npcLikeListUI.npcLikeInfoUI.UpdateNpcId(npcId);
            // 좋아하는 정도 ui 내부 전처리 실행
            CanvasManager.instance.npcLikeListUI.npcLikeInfoUI.UpdateNpcInfo(GameData.instance.SpriteFileDic[currentNpc.GetPortraitSpriteId()],
                                                                    currentNpc.LikeLevel,
                                                                    currentNpc.LikeExp);
            // 좋아하는 정도 ui 내부에 사용 할 컨텐츠 버튼 갱신
            CanvasManager.instance.npcLikeListUI.npcLikeInfoUI.UpdateArrangeItemButtons();
        }
        else
        {
            // npc id 갱신
            CanvasManager.instance.npcLikeListUI.NpcId = npcId;
            // 대사 로그 ui에 사용할 npc id 갱신
            CanvasManager.instance.npcLikeListUI.npcDialogueLogUI.UpdateNpcId(npcId);
            // 대사 로그 ui 내부 전처리 실행
            CanvasManager.instance.npcLikeListUI.npcDialogueLogUI.UpdateDialogueLog();
        }
    }
}
