using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the scenes: the current scene's object is replaced by a new one carrying the class of the
/// scene ("Scene" + the SceneType's name), and its OnSceneShow runs once it has started.
/// </summary>
public class SceneControlManager : MonoSingleton<SceneControlManager>
{
    public SceneClass CurrentScene { get; private set; }
    public SceneType CurrentSceneType { get; private set; }

    bool isLoading;

    public void LoadScene(SceneType type)
    {
        LoadScene(type, SceneChangeEffect.Color, default(Color));
    }

    public void LoadScene(SceneType type, SceneChangeEffect effect)
    {
        LoadScene(type, effect, default(Color));
    }

    public void LoadScene(SceneType type, SceneChangeEffect effect, Color color)
    {
        Type sceneClass = Type.GetType("Scene" + type);
        if (sceneClass == null || !typeof(SceneClass).IsAssignableFrom(sceneClass))
        {
            Debug.Log("SceneControlManager: the scene " + type + " is not part of this build");
            return;
        }
        if (isLoading)
        {
            return;
        }
        StartCoroutine(ProcessLoadScene(type, sceneClass, effect));
    }

    /// <summary>The map tool starts as its own first scene, so it only registers itself.</summary>
    public void SetFirstMapToolSet(SceneClass scene)
    {
        CurrentScene = scene;
    }

    IEnumerator ProcessLoadScene(SceneType type, Type sceneClass, SceneChangeEffect effect)
    {
        isLoading = true;
        if (effect == SceneChangeEffect.LoadingTip)
        {
            MonoSingleton<UIManager>.Instance.ShowLoading();
        }

        // The popups of the scene that is left go with it.
        MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);
        SceneClass previous = CurrentScene;
        if (previous)
        {
            previous.OnSceneHideStart();
            previous.OnSceneHideEnd();
            Destroy(previous.gameObject);
        }

        GameObject sceneObject = new GameObject(sceneClass.Name);
        CurrentSceneType = type;
        CurrentScene = (SceneClass)sceneObject.AddComponent(sceneClass);

        // One frame lets the new scene's Start run before it is shown.
        yield return null;

        if (effect == SceneChangeEffect.LoadingTip)
        {
            MonoSingleton<UIManager>.Instance.HideLoading();
        }
        isLoading = false;
        if (CurrentScene)
        {
            CurrentScene.StartCoroutine(CurrentScene.OnSceneShow());
        }
    }
}
