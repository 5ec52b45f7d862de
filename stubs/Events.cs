// Stand-in for Unity's engine: UnityEvent, the event system's pointer types, UI Button, TextMeshPro
// text, the Serialization namespace and the editor's AssetDatabase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in listeners.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseInput
    {
        public Vector2 mousePosition => Input.mousePosition;
    }

    public class BaseInputModule
    {
        public BaseInput input { get; } = new BaseInput();
    }

    public class BaseEventData
    {
        public BaseInputModule currentInputModule { get; } = new BaseInputModule();
    }

    public class PointerEventData : BaseEventData { }

    /// <summary>
    /// Unity's EventTriggerType has many more members, such as PointerClick and Drop.
    /// </summary>
    public enum EventTriggerType { PointerDown, BeginDrag, Drag, EndDrag }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        internal void Fire(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.Where(e => e.eventID == id).ToList()) entry.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is ignored here, while Unity's attribute keeps it in its oldName property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace TMPro
{
    /// <summary>
    /// TMP_Text is concrete here, so AddComponent&lt;TMP_Text&gt; works; TextMeshPro's TMP_Text is
    /// abstract.
    /// </summary>
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEditor
{
    public static class Selection
    {
        public static UnityEngine.Object activeObject { get; set; }
    }

    public static class EditorUtility
    {
        /// <summary>
        /// Does nothing here, whereas Unity brings the Project window to focus.
        /// </summary>
        public static void FocusProjectWindow() { }
    }

    public static class AssetDatabase
    {
        static readonly Dictionary<UnityEngine.Object, string> paths = new Dictionary<UnityEngine.Object, string>();

        public static string GetAssetPath(UnityEngine.Object asset) =>
            !ReferenceEquals(asset, null) && paths.TryGetValue(asset, out string path) ? path : "";

        public static string GenerateUniqueAssetPath(string path)
        {
            string dir = Path.GetDirectoryName(path), stem = Path.GetFileNameWithoutExtension(path), ext = Path.GetExtension(path);
            string unique = path;
            for (int i = 1; File.Exists(unique); i++) unique = $"{dir}/{stem} {i}{ext}";
            return unique;
        }

        /// <summary>Writes the asset's serialized fields to its file, one field a line, lists item by item.</summary>
        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            var text = new StringBuilder($"{asset.GetType().Name}:\n  m_Name: {Path.GetFileNameWithoutExtension(path)}\n");
            foreach (var f in Engine.SerializedFields(asset.GetType()))
            {
                object value = f.GetValue(asset);
                if (value is System.Collections.IEnumerable items && value is not string)
                {
                    text.Append($"  {f.Name}:\n");
                    foreach (object item in items) text.Append($"  - {Scalar(item)}\n");
                }
                else text.Append($"  {f.Name}: {Scalar(value)}\n");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text.ToString());
            paths[asset] = path;
        }

        static string Scalar(object value) => value is bool b ? (b ? "1" : "0") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Both do nothing here, whereas Unity writes unsaved asset changes to disk and reimports
        /// changed files.
        /// </summary>
        public static void SaveAssets() { }
        public static void Refresh() { }
    }
}
