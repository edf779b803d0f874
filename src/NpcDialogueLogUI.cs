/// <summary>
/// 최종수정일 : 2023-10-28
/// 기능 : NPC 대화 로그 보여주는 곳 ui
/// </summary>
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the dialogue log of one NPC; UpdateNpcId must run before UpdateDialogueLog.
/// </summary>
public class NpcDialogueLogUI : MonoBehaviour
{
    // NPC 아이디
    private string npcId;
    // 대사 로그 텍스트
    public Text dialogueLogText;
    // npcId 프로퍼티
    public string NpcId
    {
        get
        {
            return npcId;
        }
    }
    // UI 초기 상태로 만들기
    public void Init()
    {
    }
    public void UpdateNpcId(string npcId)
    {
        this.npcId = npcId;
    }
    // ui 내부를 전처리 하는 함수
    public void UpdateDialogueLog()
    {
        Npc currentNpc = NpcManager.instance.NpcPool[npcId];
        dialogueLogText.text = currentNpc.GetDialogue();
        // An empty log shows a placeholder text instead.
        if(dialogueLogText.text.Length < 1)
        {
            dialogueLogText.text = LocalizationManager.instance.GetLocalizedValue("NON_DIALOGUE_CONTENT");
        }
    }
}
