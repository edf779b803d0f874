/// <summary>
/// 최종수정일 : 2023-12-20
/// 기능 : 홈씬의 정보가 표시됨
/// </summary>
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Home screen: starts play either at once or, while the saved wait time has not passed, only after
/// a rewarded ad, and quits when the device clock runs ahead of network time.
/// </summary>
public class HomeTitleUI : MonoBehaviour, ILocalizationObsever
{
    public Button startGameButton;
    public Button endingCollectionButton;
    public Button settingButton;
    public Button creditsButton;
    public Button tutorialButton;
    public Button cloudSaveButton;
    // 홈화면 배경파일 이름
    public string backgroundFileName;
    public GameObject titleTxt;
    public GameObject titleTxtAd;
    public Text startGameText;
    // 게임 입장시 발동될 것들 광고볼때 혹은 30초 경과시 발동
    UnityAction gameStartAction;
    private void Awake()
    {
        LocalizationManager.instance.registerObserver(this);
        // enum에 저장된 언어로 초기화
        Notify();
        startGameButton.onClick.AddListener(GameStartButtonEvent);
        endingCollectionButton.onClick.AddListener(EndingCollectionButtonEvent);
        settingButton.onClick.AddListener(SettingButtonEvent);
        creditsButton.onClick.AddListener(CreditsButtonEvent);
        tutorialButton.onClick.AddListener(TutorialButtonEvent);
        // onEnable실행 순서 문제
        cloudSaveButton.gameObject.SetActive(false);
        // Turning the object off and on makes its OnEnable run again after Awake has set things
        // up.
        cloudSaveButton.gameObject.SetActive(true);
        cloudSaveButton.onClick.AddListener(CloudSaveButtonEvent);
    }
    private void OnEnable()
    {
        // 사운드 초기화
        SoundManager.instance.PlayBackground(GameData.instance.AudioClipFileDic[backgroundFileName]);

        // 게임 카메라 비활성화
        GameCamera.instance.gameObject.SetActive(false);
        // 배경 활성화
        WorldManager.instance.BackgroundCamera.gameObject.SetActive(true);
        // 게임 데이터 로드
        WorldManager.instance.Load();
        // 불 켜기(배경 필드에만 있음)
        for (int i = 0; i < WorldManager.instance.lightObjects.Length; i++)
        {
            WorldManager.instance.lightObjects[i].gameObject.SetActive(true);
        }
        // 게임 오브젝트 활성화
        WorldManager.instance.SetActiveAnimatorCars(true);
        // exit가 한번만 실행됨으로 새로 만드는것은 어리석은 짓
        gameStartAction = GameStartAction;

        // 시계 조작 방지
        System.DateTime deviceTime = System.DateTime.Now;
        // UTC 시간을 비동기로 가져오는 작업 시작
        Assets.UTime.UTime.GetUtcTimeAsync((success, error, time) =>
        {
            // 네트워크 시간을 로컬 시간으로 변환하여 기기시간보다 30초 더 지연되었을때 어플리케이션을 강제종료
            if (success && deviceTime > time.ToLocalTime().AddSeconds(30))
            {
                // 고의로 시간 조작을 감지, 어플리케이션 강제 종료
                Application.Quit();
            }
        });
        // now시간과 WaitTime시간빼고 구조체 반환하는것
        System.TimeSpan restGameStartTime = WorldManager.instance.WaitTime - System.DateTime.Now;
        // 30초 이후 시간을 초기화
        if (restGameStartTime.Minutes <= 0 && restGameStartTime.Seconds <= 0)
        {
            gameStartAction = GameStartAction;
        }
        else
        {
            // 분 : 초를 반환
            startGameText.text = string.Format("{0}\n{1}", LocalizationManager.instance.
                GetLocalizedValue("HOME_TITLE_UI_GAME_START"),
                string.Format("{0}:{1}", restGameStartTime.Minutes.ToString("00"),
                restGameStartTime.Seconds.ToString("00")));
            // 30초부터 1초씩 작아지게
            StartCoroutine("DecTime");
            // 30초중 게임 입장인 경우
            gameStartAction = () =>
            {
                CanvasManager.instance.popUpUI.gameObject.SetActive(true);
                // 30초 경과 전 광고 확인
                CanvasManager.instance.popUpUI.Init(
                    LocalizationManager.instance.GetLocalizedValue("POP_UP_WAKE_UP_ADS"),
                    LocalizationManager.instance.GetLocalizedValue("POP_UP_OK"),
                    () =>
                    {
                        // Cancel only closes the popup and leaves the countdown running.
                        return;
                    },
                    () =>
                    {
                        CanvasManager.instance.loading.SetActive(true);
                        ADManager.instance.ShowAdvertise(() =>
                        {
                            // 보상형 광고 볼경우 30초경과 초기화
                            WorldManager.instance.SaveWaitTime(System.DateTime.Now);
                            CanvasManager.instance.loading.SetActive(false);
                            GameStartAction();
                        });
                    }
                );
            };
        }
        BackButtonManager.instance.BackButtonAction = ExitButtonEvent;
    }
    private void Start()
    {
        // Start leaves only the ad title showing.
        titleTxt.SetActive(true);
        titleTxtAd.SetActive(false);

        titleTxt.SetActive(false);
        titleTxtAd.SetActive(true);
    }
    private void OnApplicationFocus(bool focus)
    {
        // Runs the same clock check on every return to the app, because OnEnable does not run
        // then.
        if (focus)
        {
            // 시계 조작 방지
            System.DateTime deviceTime = System.DateTime.Now;
            // UTC 시간을 비동기로 가져오는 작업 시작
            Assets.UTime.UTime.GetUtcTimeAsync((success, error, time) =>
            {
                // 네트워크 시간을 로컬 시간으로 변환하여 기기시간보다 30초 더 지연되었을때 어플리케이션을 강제종료
                if (success && deviceTime > time.ToLocalTime().AddSeconds(30))
                {
                    // 고의로 시간 조작을 감지, 어플리케이션 강제 종료
                    Application.Quit();
                }
            });
        }
    }

    // 30초 카운트
    private IEnumerator DecTime()
    {
        // Ends once the wait time is reached, then the label loses its countdown and the button
        // starts play directly.
        while (System.DateTime.Now < WorldManager.instance.WaitTime)
        {
            yield return new WaitForSecondsRealtime(1);
            // now시간과 WaitTime시간빼고 구조체 반환하는것
            System.TimeSpan restGameStartTime = WorldManager.instance.WaitTime - System.DateTime.Now;
            // 분 : 초를 반환
            startGameText.text = string.Format("{0}\n{1}", LocalizationManager.instance.
                GetLocalizedValue("HOME_TITLE_UI_GAME_START"),
                string.Format("{0}:{1}", restGameStartTime.Minutes.ToString("00"),
                restGameStartTime.Seconds.ToString("00")));
        }
        // 30초후 초를 초기화
        startGameText.text = LocalizationManager.instance.GetLocalizedValue("HOME_TITLE_UI_GAME_START");
        gameStartAction = GameStartAction;
    }
    // 눌렀을때 실행되는 게임 시작 버튼
    private void GameStartAction()
    {
        // 기존 플레이어 데이터가 있는지 확인
        if (SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_PLAYER_DATA) != null)
        {
            // 페이드 인 아웃 UI의 안의 이미지를 활성화한 후 페이드 인 아웃 실행 후 게임 입장
            CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
            // The home screen is hidden only inside the fade callback, so it stays visible during
            // the fade.
            CanvasManager.instance.fadeInFadeOutUI.Init(() =>
            {
                WorldManager.instance.GameStart();
                // 게임 시작
                gameObject.SetActive(false);
            });
        }
        else
        {
            // 홈 화면 비활성화
            gameObject.SetActive(false);
            // 튜토리얼
            CanvasManager.instance.tutorialUI.Init(() =>
            {
                CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
                // The back button does nothing from here on, so it cannot interrupt the fade and
                // cut scene chain.
                BackButtonManager.instance.BackButtonAction = () => { };
                // 페이드 인 아웃 UI의 안의 이미지를 활성화한 후 페이드 인 아웃 실행 후 게임 입장
                CanvasManager.instance.fadeInFadeOutUI.Init(() =>
                {
                    // 튜토리얼 비활성화
                    CanvasManager.instance.tutorialUI.gameObject.SetActive(false);
                    GameCamera.instance.gameObject.SetActive(false);
                    WorldManager.instance.BackgroundCamera.SetActive(false);
                    // 컷신 재생
                    CutSceneManager.instance.LoadCutScene("CUT_SCENE_1", () =>
                    {
                        CanvasManager.instance.fadeInFadeOutUI.gameObject.SetActive(true);
                        CanvasManager.instance.fadeInFadeOutUI.Init(() =>
                        {
                            // 컷신 비활성화
                            CutSceneManager.instance.SetActiveScene(false);

                            WorldManager.instance.GameStart();
                        });
                    });
                });
            });
            // Init is called before activation so the callback is set before the tutorial's
            // OnEnable runs.
            CanvasManager.instance.tutorialUI.gameObject.SetActive(true);
        }
    }
    // 언어 변경 이벤트 리스너
    public void Notify()
    {
        startGameText.text = LocalizationManager.instance.GetLocalizedValue("HOME_TITLE_UI_GAME_START");
    }
    // 게임 시작 버튼 이벤트
    private void GameStartButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Calls whatever delegate OnEnable or DecTime last set.
        gameStartAction();
    }
    // 엔딩 보기 버튼 이벤트
    private void EndingCollectionButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.endingCollectionUI.gameObject.SetActive(true);
    }
    // 환경설정 버튼 이벤트
    private void SettingButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.settingUI.Init(() => { });
        CanvasManager.instance.settingUI.gameObject.SetActive(true);
    }
    /// <summary>
    /// Never subscribed in this class.
    /// </summary>
    private void CutSceneEndEvent()
    {
        // 카메라 다시 비활성화
        GameCamera.instance.gameObject.SetActive(false);
        CutSceneManager.instance.SetActiveScene(false);
        WorldManager.instance.BackgroundCamera.gameObject.SetActive(true);
        CanvasManager.instance.homeTitleUI.gameObject.SetActive(true);
    }
    // 크래딧 버튼 이벤트
    private void CreditsButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.creditsUI.gameObject.SetActive(true);
    }
    // 튜토리얼 버튼 이벤트
    private void TutorialButtonEvent()
    {
        SoundManager.instance.PlayButton();
        // Closing the tutorial from the home screen restores the earlier back button action.
        CanvasManager.instance.tutorialUI.Init(
            () =>
            {
                BackButtonManager.instance.SetPreviousAction();
                CanvasManager.instance.tutorialUI.gameObject.SetActive(false);
            }
        );
        CanvasManager.instance.tutorialUI.gameObject.SetActive(true);
    }
    // 게임 종료 버튼 이벤트
    public void ExitButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.applicaitonQuitUI.gameObject.SetActive(true);
    }
    // 클라우드 세이브 버튼 이벤트
    private void CloudSaveButtonEvent()
    {
        SoundManager.instance.PlayButton();
        CanvasManager.instance.saveCloudUI.gameObject.SetActive(true);
    }
}
