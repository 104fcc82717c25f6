// Stand-in for the parts of Unity packages that the game's scripts use: UnityEvent, SortingGroup,
// the Universal Render Pipeline's Light2D and TextMeshPro. Not their code; nothing is drawn,
// each keeps the state that the scripts set.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName;
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text;
        public Color color = Color.white;
        /// <summary>
        /// Shared by every text that is given the same material.
        /// </summary>
        public Material fontSharedMaterial;

        private Material ownMaterial;

        /// <summary>
        /// This text's own copy of fontSharedMaterial, made on first use, so its colours reach no
        /// other text.
        /// </summary>
        public Material fontMaterial => ownMaterial ??= new Material(fontSharedMaterial);
    }

    public static class ShaderUtilities
    {
        public static int ID_GlowColor => 1;
    }
}
