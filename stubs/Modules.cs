// Stand-in for Unity's scene manager, social API, UI fields and event system. Nothing is drawn.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.Request(sceneBuildIndex);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public bool pointerOverUI;
        /// <summary>
        /// Ignores the pointer id and returns the pointerOverUI field, unlike Unity, which tests
        /// that pointer against the UI.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }
}
