/*
 * Steps through a cut scene's dialogue in time with its animation. OnEnable takes the dialogue id
 * list from the cut scene manager and resets the position, and each ShowDialogue call opens the
 * dialogue UI for the current entry. Entries flagged to advance the animation raise the animator's
 * index parameter when the UI's callback fires. Other entries chain straight to the next line.
 * Awake mutes or unmutes the scene's own audio sources from the saved BGM and SFX settings, and
 * the remaining public methods forward end and sound requests to the managers.
 */
using UnityEngine;

public class CutScene : MonoBehaviour
{
    public AudioSource[] bgmSources;
    public AudioSource[] sfxSources;
    public const string ANIMATOR_INDEX = "index";
    private Animator animator;
    private string[] cutSceneDialougeIds;
    private int count;

    void Awake()
    {
        animator = GetComponent<Animator>();

        // Both settings default to enabled when no value has been saved.
        bool isEnadbleBGM = SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_BGM, true);
        bool isEnadbleSFX = SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_SFX, true);

        if (!isEnadbleBGM)
        {
            for(int i = 0; i < bgmSources.Length; i++)
            {
                bgmSources[i].mute = true; 
            }
        }
        else
        {
            for(int i = 0; i < bgmSources.Length; i++)
            {
                bgmSources[i].mute = false; 
            }
        }

        if (!isEnadbleSFX)
        {
            for(int i = 0; i < sfxSources.Length; i++)
            {
                sfxSources[i].mute = true;
            }
        }
        else
        {
            for(int i = 0; i < sfxSources.Length; i++)
            {
                sfxSources[i].mute = false;
            }
        }
    }

     void OnEnable()
    {
        cutSceneDialougeIds = CutSceneManager.instance.CutSceneItem.cutSceneDialogueIdList;
        count = 0;
    }
    
    public void ShowDialogue()
    {
        // Once count reaches the list length, further calls return without showing anything.
        if(cutSceneDialougeIds.Length <= count)
        {
            return;
        }
        
        CutSceneDialogueItem cutSceneDialogueItem = GameData.instance.CutSceneDialogueDic[cutSceneDialougeIds[count]];
        CanvasManager.instance.cutSceneDialogueUI.gameObject.SetActive(true);
        if(cutSceneDialogueItem.isAnimationIndexInc)
        {
            // The index is read now rather than inside the callback, so the callback writes this
            // captured value plus one.
            int index = animator.GetInteger(ANIMATOR_INDEX);
            index += 1;

            CanvasManager.instance.cutSceneDialogueUI.Init(cutSceneDialogueItem, ()=>
            {
                // count moves on only after the UI reports completion, so a ShowDialogue call
                // before then shows the same entry again.
                count++;
                animator.SetInteger(ANIMATOR_INDEX, index);
            }); 
        }
        else
        {
            CanvasManager.instance.cutSceneDialogueUI.Init(cutSceneDialogueItem, ()=>
            {
                count++;
                // Recursing here shows a run of non-advancing entries back to back, with no
                // animation step between them.
                ShowDialogue();
            });
        }
    }    

    public void EndCutScene()
    {
        CutSceneManager.instance.EndCutScene();
    }

    public void PlaySingle(string audioClipFileName)
    {
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[audioClipFileName]);
    }

    public void PlayBGM(string audioClipFileName)
    {
        SoundManager.instance.PlayBackground(GameData.instance.AudioClipFileDic[audioClipFileName]);
    }

    public void StopBGM()
    {
        SoundManager.instance.StopBackground();
    }
}
