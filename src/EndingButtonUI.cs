/*
 * Drives one entry in the ending list: its title text and what a click does. It first shows a
 * numbered placeholder with a do-nothing action. After that ending is cleared, it shows the
 * localized title and runs the caller's action on click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EndingButtonUI : MonoBehaviour
{
    public Button endingButton;
    public Text endingTitleText;
    
    private UnityAction endingButtonAction;

    public void Init(int item)
    {
        // Adds the click listener, so Init is meant to run once per button.
        endingButton.onClick.AddListener(EndingButtonEvent);
        UpdateEndingContent(item);
    }
    //처음엔 ...으로 표현. 그리고 보고 난 후엔 엔딩 말풍선으로 변경. 클릭 시 엔딩 씬으로 이동
    public void UpdateEndingContent(int item)
    {
        // item is zero-based and is printed as two digits, so item 0 shows "End.01".
        endingTitleText.text = string.Format("End.{0:00} ...... ...... ...... ", item + 1);
        // Stored as an empty delegate so that clicking a locked entry only plays the sound.
        endingButtonAction = delegate { return; };
    }
    public void UpdateEndingContent(int item, string localizationTitleId, UnityAction endingButtonAction)
    {
        endingTitleText.text = string.Format("End.{0:00} {1}", item + 1, LocalizationManager.instance.GetLocalizedValue(localizationTitleId));
        this.endingButtonAction = endingButtonAction;
    }

    private void EndingButtonEvent()
    {
        SoundManager.instance.PlayButton();
        endingButtonAction();
    }
}
