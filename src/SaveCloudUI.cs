/*
 * Cloud save panel that shows localized texts and passes upload and download clicks to
 * GPGSManager. Status text and the loading panel are set from outside through the two public
 * setters. Enabling the panel makes the back key close it, and closing restores the previous back
 * action.
 */
using UnityEngine;
using UnityEngine.UI;


public class SaveCloudUI : MonoBehaviour, ILocalizationObsever
{
    public Text contentsText;
    public Text LoadingText;
    public Text uploadButtonText;
    public Text downloadButtonText;
    public Text statusText;
    public GameObject loadingPanel;
    public Button exitButton;
    public Button uploadButton;
    public Button downloadButton;

    void Awake()
    {
        exitButton.onClick.AddListener(ExitButtonEvent);
        uploadButton.onClick.AddListener(UploadButtonEvent);
        downloadButton.onClick.AddListener(DownLoadButtonEvent);
        // The loading panel stays hidden until SetActiveLoadingPanel turns it on.
        loadingPanel.SetActive(false);
        // The panel is registered as an observer and then filled once right away, so the texts are
        // set before any notification arrives.
        LocalizationManager.instance.registerObserver(this);
        Notify();
    }

    public void Notify()
    {
        contentsText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_CLOUD_UI_CONTENTS");
        LoadingText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_CLOUD_UI_LOADING");
        uploadButtonText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_CLOUD_UI_UPLOAD");
        downloadButtonText.text = LocalizationManager.instance.GetLocalizedValue("SAVE_CLOUD_UI_DOWNLOAD");
    }


    public void UpdateStatusText(string text)
    {
        statusText.text = text;
    }

    public void SetActiveLoadingPanel(bool isActive)
    {
        loadingPanel.SetActive(isActive);
    }

    private void OnEnable()
    {
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }

    void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        gameObject.SetActive(false);
        BackButtonManager.instance.SetPreviousAction();
    }

    void UploadButtonEvent()
    {
        // A click only starts the transfer; the panel stays open.
        SoundManager.instance.PlayButton();
        GPGSManager.instance.UploadData();
    }

    void DownLoadButtonEvent()
    {
        SoundManager.instance.PlayButton();
        GPGSManager.instance.DownloadData();
    }
}
