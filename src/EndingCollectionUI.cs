/*
 * Builds the ending gallery. It fills one pooled button per ending in GameData and, each time the
 * gallery opens, refreshes which endings are unlocked. Cleared endings get a click action that
 * replays the ending through EndingManager and then hides the gallery and title screens. While the
 * gallery is open, the back button closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndingCollectionUI : MonoBehaviour
{
    public GameObject endingButtonPrefab;
    public Button exitButton;
    public GameObject buttonContent;

    private List<EndingButtonUI> endingButtonList;

    void Awake()
    {
        exitButton.onClick.AddListener(ExitButtonEvent);

        // One button per ending, and each is numbered by its position in the returned list.
        endingButtonList = Util.CreatePool<EndingButtonUI>(endingButtonPrefab, GameData.instance.EndingDic.Count);
        // n and i advance together, so n always equals i and indexes both the pool and the ending
        // order.
        for(int n = 0, i = 0; i < GameData.instance.EndingDic.Count; i++)
        {
            endingButtonList[n].Init(n);
            n++;
        }
    }
    private void OnEnable()
    {
        for(int n = 0, i=0; i < GameData.instance.EndingDic.Count; i++)
        {
            // Each button's position in the dictionary's value order determines which ending it
            // shows and its number.
            EndingItem item = GameData.instance.EndingDic.Values.ElementAt(i);

            // The false argument keeps the button's local layout values when it is placed under
            // the scroll content.
            endingButtonList[n].gameObject.transform.SetParent(buttonContent.transform, false);

            //클리어해야 클릭할 수 있도록
            if (EndingManager.instance.ClearEndingIdList.Contains(item.id))
            {
                // item is declared inside the loop, so each delegate captures its own ending
                // rather than the last one.
                endingButtonList[n].UpdateEndingContent(n, item.titleLocalizationId, delegate
                {
                    //씬 전환
                    EndingManager.instance.Ending(item.id, delegate {
                        WorldManager.instance.BackgroundCamera.gameObject.SetActive(false);
                        CanvasManager.instance.homeTitleUI.gameObject.SetActive(false);
                        CanvasManager.instance.endingCollectionUI.gameObject.SetActive(false);
                    });
                });
            }
            else
            {
                endingButtonList[n].UpdateEndingContent(n);
            }
    
            n++;
        }
        // Set on every open so the back button closes the gallery, and ExitButtonEvent hands it
        // back to the title screen.
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;

    }

    private void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        this.gameObject.SetActive(false);
        BackButtonManager.instance.BackButtonAction = CanvasManager.instance.homeTitleUI.ExitButtonEvent;
    }
}
