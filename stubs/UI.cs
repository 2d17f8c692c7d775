// Stand-in for the engine's UI (UnityEngine.UI), not the engine: the host draws nothing and
// passes the player's clicks to Button.onClick.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Material material;
        public Sprite overrideSprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }
}
