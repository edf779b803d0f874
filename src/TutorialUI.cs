/*
 * Paged tutorial with Prev and Next buttons. Enabling it always shows page 0, and the buttons step
 * one page at a time, hiding Prev on the first page and Next on the last. Its texts are localized
 * and refilled through Notify. Exit only runs the callback given to Init, and the panel does not
 * hide itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class TutorialUI : MonoBehaviour, ILocalizationObsever
{
    public Button prevButton;
    public Button nextButton;
    public Button exitButton;
    public GameObject[] pages;
    public Text p1LifeText;
    public Text p1HungryText;
    public Text p1DayText;
    public Text p2ItemSupplierText;
    public Text p2NpcText;
    public Text p3FavorDialogueText;
    public Text p3FistText;
    public Text p4SavePointText;
    public Text p4WarningText;


    /// <summary>
    /// Index into pages of the single page currently active.
    /// </summary>
    int index;
    UnityAction exitAction;


    void Awake()
    {
        prevButton.onClick.AddListener(PrevButtonEvent);
        nextButton.onClick.AddListener(NextButtonEvent);
        exitButton.onClick.AddListener(ExitButtonEvent);
        LocalizationManager.instance.registerObserver(this);
        Notify();
    }


    void OnEnable()
    {
        // Reset on each enable, so reopening starts from the first page; pages must hold at least
        // one entry, or indexing 0 throws.
        index = 0;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(false);
        }
        pages[index].SetActive(true);
        prevButton.gameObject.SetActive(false);
        nextButton.gameObject.SetActive(true);
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }


    public void Init( UnityAction exitAction)
    {
        this.exitAction = exitAction;
    }


    void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        exitAction();
    }


    void NextButtonEvent()
    {
        SoundManager.instance.PlayButton();
        prevButton.gameObject.SetActive(true);
        // Example with four pages: from index 2, Next shows page 3, and 3 >= 3 hides Next; on the
        // last page a click changes nothing, but Prev stays visible.
        if (index < pages.Length - 1)
        {
            pages[index].gameObject.SetActive(false);
            index++;
            pages[index].gameObject.SetActive(true);
            if (index >= pages.Length - 1)
            {
                nextButton.gameObject.SetActive(false);
            }
        }
    }

    void PrevButtonEvent()
    {
        SoundManager.instance.PlayButton();
        nextButton.gameObject.SetActive(true);
        // Mirrors Next: stepping back to index 0 hides Prev, and every click shows Next again.
        if (index > 0)
        {
            pages[index].gameObject.SetActive(false);
            index--;
            pages[index].gameObject.SetActive(true);
            if (index <= 0)
            {
                prevButton.gameObject.SetActive(false);
            }
        }
    }


    public void Notify()
    {
        p1LifeText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_1_1");
        p1HungryText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_1_2");
        p1DayText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_1_3");
        p2ItemSupplierText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_2_1");
        p2NpcText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_2_2");
        p3FavorDialogueText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_3_1");
        p3FistText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_3_2");
        p4SavePointText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_4_1");
        p4WarningText.text = LocalizationManager.instance.GetLocalizedValue("TUTORIAL_PAGE_4_2");
    }


}
