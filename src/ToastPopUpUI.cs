using UnityEngine;
using UnityEngine.UI;


public class ToastPopUpUI : MonoBehaviour
{
    public Text contentsText;
    public float appearTime;
    public string toastPopUpSound;

    public void OnEnable()
    {
        // toastPopUpSound must be a key in AudioClipFileDic, otherwise enabling throws.
        SoundManager.instance.PlaySingle(GameData.instance.AudioClipFileDic[toastPopUpSound]);
    }

    public void Init(string contents)
    {
        contentsText.text = contents;
        // Hides itself after appearTime seconds; a new Init replaces the hide still pending.
        CancelInvoke("Disappear");
        Invoke("Disappear", appearTime);
    }


    void Disappear()
    {
        gameObject.SetActive(false);
    }
}
