// Stand-in for the smaller Unity modules that the scripts call: the scene manager, the social
// API, UI fields and the event system. They hold values and draw nothing.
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
    /// <summary>
    /// The start says whether a finger is over a UI element.
    /// </summary>
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public bool pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }
}
