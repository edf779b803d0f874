using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

// Shared helpers for building scenes and prefabs in code, as an inspector would have set them up.
public static class Builder
{
    public delegate object Resolver(Type owner, FieldInfo field);
    public static readonly Assembly Game = typeof(EntryLoader).Assembly;

    // Element counts of array fields ("Class.field") that Fill makes children for.
    public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
    {
        ["TutorialUI.pages"] = 4, ["SoundManager.SFXSources"] = 4, ["GameCamera.rainParticleSystems"] = 2,
    };

    // Components a class looks up on its own object.
    public static readonly Dictionary<Type, Type[]> Own = new Dictionary<Type, Type[]>
    {
        [typeof(DialogueBackgroundUI)] = new[] { typeof(Animator) },
        [typeof(DialogueEffectUI)] = new[] { typeof(Animator) },
        [typeof(DialogueFavorUI)] = new[] { typeof(Animator) },
        [typeof(DialoguePresentUI)] = new[] { typeof(Animator) },
        [typeof(SleepUI)] = new[] { typeof(Animator) },
        [typeof(UnderAttackUI)] = new[] { typeof(Animator) },
        [typeof(FadeInFadeOutUI)] = new[] { typeof(Image) },
        [typeof(NpcLikeListUI)] = new[] { typeof(ScrollRect) },
        [typeof(EndingUI)] = new[] { typeof(RectTransform) },
        [typeof(NpcButtonUI)] = new[] { typeof(Button) },
        [typeof(NpcLikeItemButtonUI)] = new[] { typeof(Button) },
    };

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));

    // The component of type t on go (added when missing); a Button gets its Image.
    public static Component Add(GameObject go, Type t)
    {
        if (t == typeof(RectTransform) && go.transform is RectTransform rt) return rt;
        var c = go.GetComponent(t);
        if (c != null) return c;
        c = go.AddComponent(t);
        if (c is Button b) b.image = Add<Image>(go);
        return c;
    }

    public static T Fill<T>(GameObject go, Resolver special = null, bool classNames = false) where T : Component
        => (T)Fill(go, typeof(T), special, classNames);

    // Adds t to go and gives every unset GameObject/Component field (public or [SerializeField]) a child
    // named after the field (after its class when classNames), filled the same way for the game's classes.
    // special(owner, field) may give any field's value (prefabs, strings, numbers) instead.
    public static Component Fill(GameObject go, Type t, Resolver special = null, bool classNames = false)
    {
        var c = Add(go, t);
        if (Own.TryGetValue(t, out var own)) foreach (var o in own) Add(go, o);
        var states = t.GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.IsLiteral && f.Name.StartsWith("STATE_")).Select(f => (string)f.GetRawConstantValue()).ToArray();
        var animator = go.GetComponent<Animator>();
        if (states.Length > 0 && animator != null) animator.runtimeAnimatorController = Controller(t.Name, states);
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (f.DeclaringType.Assembly != Game || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
            var v = special?.Invoke(t, f);
            if (v != null) { f.SetValue(c, v); continue; }
            if (f.GetValue(c) is UObject set && set != null) continue;
            var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (!Makeable(et) || f.Name.EndsWith("Prefab")) continue;
            string name = classNames && et.Assembly == Game ? et.Name : f.Name;
            if (!f.FieldType.IsArray) { f.SetValue(c, Child(go, name, et, special)); continue; }
            if (!Counts.TryGetValue(t.Name + "." + f.Name, out int n)) continue;
            var arr = Array.CreateInstance(et, n);
            for (int i = 0; i < n; i++) arr.SetValue(Child(go, name, et, special), i);
            f.SetValue(c, arr);
        }
        return c;
    }

    static bool Makeable(Type t) =>
        t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform);

    static object Child(GameObject parent, string name, Type t, Resolver special)
    {
        var go = Obj(name, parent.transform);
        if (t == typeof(GameObject)) return go;
        return t.Assembly == Game ? Fill(go, t, special) : Add(go, t);
    }

    // A prefab (kept out of the scenes) holding a filled T; after may set the rest by hand.
    public static GameObject Prefab<T>(Action<T> after = null, Resolver special = null) where T : Component
    {
        var p = Host.NewPrefab(typeof(T).Name);
        var c = Fill<T>(p, special);
        after?.Invoke(c);
        return p;
    }

    public static GameObject Prefab(Type t, Resolver special = null)
    {
        var p = Host.NewPrefab(t.Name);
        Fill(p, t, special);
        return p;
    }

    // A controller whose states loop when named idle; an idle state comes first (the default).
    public static RuntimeAnimatorController Controller(string name, params string[] states)
    {
        var c = new RuntimeAnimatorController(name);
        foreach (var s in states.OrderBy(s => s.Contains("idle") ? 0 : 1)) c.AddState(s, 1f, s.Contains("idle"));
        return c;
    }

    public static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    public static IEnumerable<Transform> Descendants(Transform t) =>
        Children(t).SelectMany(c => new[] { c }.Concat(Descendants(c)));
}
