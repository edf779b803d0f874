/// <summary>
/// 최종수정일 : 2023-12-15
/// 기능 : NPC 좋아하는 정도 보여줘서 선물 줄 수 있는 ui
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows affection for one NPC and sorts item buttons into like, normal and hate lists; Init must
/// run before UpdateArrangeItemButtons.
/// </summary>
public class NpcLikeInfoUI : MonoBehaviour
{
    // itembutton 프리팹
    public GameObject npcLikeItemButtonUIPrefab;
    // 현재 npc의 프로필 이미지
    public Image portraitImage;
    // 호감도 게이지
    public Slider likeExpSlider;
    // 현재 호감도 레벨 텍스트
    public Text likeLevel;
    // 현재 좋아하는 경험치 / 현재 레벨에 도달하기 위해 필요한 경험치
    public Text likeExp;
    // 좋아하는 아이템을 보여주는 곳
    public GameObject loveContent;
    // 별로인 아이템을 보여주는 곳
    public GameObject sosoContent;
    // 싫어하는 아이템을 보여주는 곳
    public GameObject hateContent;
    // 광고 정보
    public GameObject AdInfo;
    // npc id
    private string npcId;
    // 아이템 목록 (key = 아이템 아이디)
    private Dictionary<string, NpcLikeItemButtonUI> buttonUIDictionary;
    // npcId 프로퍼티
    public string NpcId
    {
        get
        {
            return npcId;
        }
    }


    // npc 좋아하는 아이템 버튼 ui 생성
    public void Init()
    {
        // 버튼 ui 전체를 생성
        buttonUIDictionary = Util.CreatePool<NpcLikeItemButtonUI, ItemItem>(npcLikeItemButtonUIPrefab, GameData.instance.ItemDic.Keys, loveContent.transform);

        AdInfo.SetActive(false);
        // Turning it off and on makes its OnEnable run again.
        AdInfo.SetActive(true);
    }
    // npc id 변경
    public void UpdateNpcId(string npcId)
    {
        this.npcId = npcId;
    }
    // npc의 각각의 타입 분류에 맞게 아이템 버튼 생성
    public void UpdateArrangeItemButtons()
    {
        // 키만 순회하는 시퀀스 객체
        foreach (var itemId in buttonUIDictionary.Keys)
        {
            // 생성되어 있는 버튼들을 npc의 호감도 정보에 따라 부모객체 설정(scroll view의 content만 설정우선!!)
            switch (GameData.instance.NpcDic[npcId].likeItemDictionary[itemId].presentLikeType)
            {
                case "GOOD":
                    buttonUIDictionary[itemId].gameObject.transform.SetParent(loveContent.transform, false);
                    break;
                case "NORMAL":
                    buttonUIDictionary[itemId].gameObject.transform.SetParent(sosoContent.transform, false);
                    break;
                case "BAD":
                    buttonUIDictionary[itemId].gameObject.transform.SetParent(hateContent.transform, false);
                    break;
                // FIST goes in the hate list as well.
                case "FIST":
                    buttonUIDictionary[itemId].gameObject.transform.SetParent(hateContent.transform, false);
                    break;
            }
            // 광고 시청 여부 확인
            Dictionary<string, bool> adDictionary = NpcLikeItemADManager.instance.NpcItemAdDictionary[npcId];
            // 광고 시청 완료인 경우 아이템 이미지
            if (adDictionary[itemId] == true)
            {
                // Items whose ad was already watched get a click action that does nothing.
                buttonUIDictionary[itemId].Init(GameData.instance.SpriteFileDic[GameData.instance.ItemDic[itemId].uiSpriteFileName], () => { });
            }
            // 광고 시청 하기 전 빛 가림 아이템 이미지
            else
            {
                buttonUIDictionary[itemId].Init(GameData.instance.SpriteFileDic[GameData.instance.GetSystem().blindItemSpriteFileName], () =>
                {
                    CanvasManager.instance.loading.SetActive(true);
                    ADManager.instance.ShowAdvertise(() =>
                    {
                        CanvasManager.instance.loading.SetActive(false);
                        // 회상 메뉴를 방금 보던 광고를 본경우
                        CanvasManager.instance.pauseUI.gameObject.SetActive(false);
                        // 해당 아이템의 이미지 변경
                        buttonUIDictionary[itemId].UpdateItemSprite(GameData.instance.SpriteFileDic[GameData.instance.ItemDic[itemId].uiSpriteFileName]);
                        // 광고 시청 여부를 참으로 변경
                        adDictionary[itemId] = true;
                        NpcLikeItemADManager.instance.Save();
                        SecurityPlayerPrefs.Save();
                    });
                });
                // 광고 시청 하면 실루엣 이미지 제거
            }
        }
    }
    // ui 내부 전처리문
    // @param portrait 현재 npc 초상화
    // @param likeLevel 현재 레벨
    // @param likeExp 현재 레벨에 도달해 있는 상태에서 경험치
    public void UpdateNpcInfo(Sprite portrait, int likeLevel, int likeExp)
    {
        SystemItem system = GameData.instance.GetSystem();
        int maxExp = system.npcLikeMaxExp;
        // 초상화 이미지 설정
        portraitImage.sprite = portrait;
        // 좋아하는 경험치 비율을 소수 첫째 자리로 반올림
        likeExpSlider.value = Mathf.Round(((float)likeExp / maxExp) * 10) / 10;
        // 현재 레벨과 경험치 표시
        this.likeLevel.text = likeLevel.ToString();
        // At or above the ending level the text reads MAX LEVEL, but the slider still shows the
        // ratio.
        if(likeLevel >= system.npcEndingLikeLevel)
        {
            this.likeExp.text = string.Format("MAX LEVEL");
            return;
        }
        this.likeExp.text = string.Format("{0} / {1}", likeExp, maxExp);
    }
}
