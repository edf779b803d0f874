/// <summary>
/// 아이템 섭취/버리기 버튼이 나옴
/// </summary>
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows a pop-up offering to eat, drop or close for one item. Init stores three caller callbacks
/// and fills the text from a cached localized template, and each button runs its callback and then
/// hides the pop-up. While the pop-up is shown, the back button leads to the close path.
/// </summary>
public class ItemUsePopUpUI : MonoBehaviour
{
    public Text contentsText;
    // 섭취 버튼 이벤트
    public Button eatButton;
    // 버리기 버튼 이벤트
    public Button dropButton;
    public string itemArgumentName;
    public Button exitButton;
    UnityAction eatAction;
    UnityAction dropAction;
    UnityAction exitAction;
    string originalContents;
    void Awake() 
    {
        eatButton.onClick.AddListener(EatButtonEvent);
        dropButton.onClick.AddListener(DropButtonEvent);
        exitButton.onClick.AddListener(ExitButtonEvent);
        // The template is read once here and kept, so Init always substitutes into this untouched
        // copy rather than into text already altered by an earlier item name.
        originalContents = LocalizationManager.instance.GetLocalizedValue("ITME_USE_POP_UP_UI_CONTENTS");
    }
    private void OnEnable()
    {
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }
    public void Init(string itemName, UnityAction eatAction, UnityAction dropAction, UnityAction exitAction)
    {
        this.eatAction = eatAction;
        this.dropAction = dropAction;
        this.exitAction = exitAction;
        // Every occurrence of itemArgumentName is replaced, e.g. a template "Eat {item}?" with
        // itemArgumentName "{item}" and itemName "Apple" gives "Eat Apple?".
        contentsText.text = originalContents.Replace(itemArgumentName, itemName);
    }
    // 먹기 버튼 클릭시 아이템 획득
    private void EatButtonEvent()
    {
        SoundManager.instance.PlayButton();
        eatAction();
        gameObject.SetActive(false);
    }
    // 버리기 버튼 클릭시 아이템 버리기
    private void DropButtonEvent()
    {
        SoundManager.instance.PlayButton();
        dropAction();
        gameObject.SetActive(false);
    }
    // x 버튼 클릭시 닫기
    private void ExitButtonEvent()
    {
        exitAction();
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        // Only the close path restores the previous back-button action; eating and dropping just
        // hide the pop-up.
        BackButtonManager.instance.SetPreviousAction();
    }
}
