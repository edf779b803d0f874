using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The CanvasManager prefab: one inactive child per UI it holds, named after the UI's class
// (a plain GameObject field: after the field), with the children their fields hold, named after the fields.
public static class CanvasPrefab
{
    public const string TitleMusic = "bgm_title", ButtonSound = "sfx_button", ToastSound = "sfx_toast", HeartSound = "sfx_heart";

    public static GameObject Make()
    {
        var canvas = Host.NewPrefab("Canvas");
        Builder.Fill(canvas, typeof(CanvasManager), Special, classNames: true);
        var ui = canvas.GetComponent<CanvasManager>();
        var tutorial = ui.tutorialUI;
        foreach (var f in typeof(TutorialUI).GetFields())
            if (f.FieldType == typeof(UnityEngine.UI.Text) && f.Name[0] == 'p')
                ((Component)f.GetValue(tutorial)).transform.SetParent(tutorial.pages[f.Name[1] - '1'].transform, false);
        ui.saveCloudUI.LoadingText.transform.SetParent(ui.saveCloudUI.loadingPanel.transform, false);
        var effect = ui.dialogueEffectUI;
        foreach (var c in new Component[] { ui.npcLikeListUI.npcDialogueLogUI, effect.heartImage, effect.badImage, effect.fistImage })
            c.gameObject.SetActive(false);
        SleepClips(ui.sleepUI);
        // the choice menu's labels are inspector texts: the code never sets them
        var select = ui.dialogueSelectUI;
        (select.LeaveText.text, select.LikeText.text, select.PresentText.text) = ("떠나기", "이야기하기", "선물하기");
        // the heart animation names its sound for AudioAnimationEvent
        effect.gameObject.AddComponent<AudioAnimationEvent>();
        var fx = effect.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(nameof(DialogueEffectUI));
        fx.AddState(DialogueEffectUI.STATE_HEART_UP, 1f, false).AddEvent(0.1f, "PlaySingle", HeartSound);
        fx.AddState(DialogueEffectUI.STATE_BAD_UP, 1f, false);
        fx.AddState(DialogueEffectUI.STATE_FIST_UP, 1f, false);
        canvas.AddComponent<FontFilterModePoint>().fonts = new[] { new Font("font") };
        foreach (var panel in Builder.Children(canvas.transform)) panel.gameObject.SetActive(false);
        return Rects(canvas);
    }

    // SleepUI's clips: the moon offers only the ad start, the sun (wait over) only the plain start.
    static void SleepClips(SleepUI sleep)
    {
        sleep.gameObject.AddComponent<ClipObjects>();
        var c = new RuntimeAnimatorController(nameof(SleepUI));
        c.AddState(SleepUI.STATE_SLEEPING_UI_LUNAR, 1f, false).AddEvent(0f, "Hide", "startButton").AddEvent(0f, "Show", "startAdButton");
        c.AddState(SleepUI.STATE_SLEEPING_UI_SUN, 1f, false).AddEvent(0f, "Show", "startButton").AddEvent(0f, "Hide", "startAdButton");
        c.AddState(SleepUI.STATE_SLEEPING_UI_NO_ADS, 1f, false);
        sleep.GetComponent<Animator>().runtimeAnimatorController = c;
    }

    // UI objects have a RectTransform.
    static GameObject Rects(GameObject root)
    {
        foreach (var t in Builder.Descendants(root.transform).Append(root.transform).ToList()) Builder.Add<RectTransform>(t.gameObject);
        return root;
    }

    static object Special(Type owner, FieldInfo f) => (owner.Name + "." + f.Name) switch
    {
        "HomeTitleUI.backgroundFileName" or "SettingUI.backgroundFileName" => TitleMusic,
        "ToastPopUpUI.toastPopUpSound" => ToastSound,
        "ToastPopUpUI.appearTime" => 2f,
        "EndingUI.fastScrollSpeed" => 300f,
        "ItemUsePopUpUI.itemArgumentName" => "%ITEM%",
        "FadeInFadeOutUI.fadeOutTime" or "FadeInFadeOutUI.fadeInTime" => 0.5f,
        "EndingCollectionUI.endingButtonPrefab" => Rects(Builder.Prefab(typeof(EndingButtonUI))),
        "NpcLikeListUI.npcButtonUIPrefab" => Rects(Builder.Prefab(typeof(NpcButtonUI))),
        "NpcLikeInfoUI.npcLikeItemButtonUIPrefab" => Rects(Builder.Prefab(typeof(NpcLikeItemButtonUI))),
        _ => null,
    };
}

// What an animation clip does to its object's children: the state events turn a named child on or off.
public class ClipObjects : MonoBehaviour
{
    void Show(string child) => Set(child, true);
    void Hide(string child) => Set(child, false);
    void Set(string child, bool on)
    {
        foreach (var t in Builder.Children(transform)) if (t.name == child) t.gameObject.SetActive(on);
    }
}
