/*
 * Creates scene objects for scene-building code. Obj makes a named GameObject with the given
 * component types, can parent it and can deactivate it, and the other makers build on it through
 * Add. Swap returns a closure that hides one object and shows another, and Serialized writes a
 * non-public instance field by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Makes a scene's objects as the editor holds them: named objects under their parents, UI
/// components, and buttons wired to the methods they call.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // Passing false keeps the given local position, rotation and scale relative to the new
        // parent, so At's localPosition is measured from the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// With active false, the component is added to an object that is already inactive, so Unity
    /// defers its Awake until the object is activated.
    /// </summary>
    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    public static Transform At(string name, Transform parent, Vector3 localPosition, float yaw = 0)
    {
        Transform t = Obj(name, parent).transform;
        t.localPosition = localPosition;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }

    /// <summary>
    /// Listing RectTransform among the constructor's types makes the object's transform a
    /// RectTransform, which is why the cast succeeds.
    /// </summary>
    public static RectTransform Rect(string name, Transform parent) => (RectTransform)Obj(name, parent, true, typeof(RectTransform)).transform;

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent) => Add<Image>(name, parent);

    public static Button Btn(string name, Transform parent, UnityAction click = null, bool active = true)
    {
        Button b = Add<Button>(name, parent, active);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    public static UnityAction Swap(GameObject from, GameObject to) => () =>
    {
        // Hiding comes first, so if from and to are the same object, it ends up shown.
        from.SetActive(false);
        to.SetActive(true);
    };

    public static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite();
        return sprites;
    }

    public static AudioSource Sound(string name, Transform parent) => Add<AudioSource>(name, parent);

    /// <summary>Sets a private [SerializeField] field, as the serializer does.</summary>
    public static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
