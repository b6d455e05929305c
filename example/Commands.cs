/*
 * Drives the built scene the way a player would. Find resolves slash-separated paths from the
 * active scene's root objects. Call, Click, Drag and Type act on what Find returns. Show prints a
 * text snapshot of the visible objects, whose paths can be passed back to these methods.
 */
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>What a player's input does to the scene: clicks, typing, and a look at what is on screen.</summary>
    public static class Commands
    {
        /// <summary>Calls a public method of a scene component by its type name, as a Button's onClick does.</summary>
        public static void Call(GameScene scene, string componentName, string args)
        {
            // The component is matched on its type's simple name, and the first match in creation
            // order wins.
            var component = scene.components.FirstOrDefault(c => c.GetType().Name == componentName)
                ?? throw new ArgumentException("No scene component " + componentName);
            // The split gives at most two words, the method name and the rest. So the match below
            // accepts methods with no required parameter, or with one when argument text follows.
            var words = args.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == words.FirstOrDefault() && m.GetParameters().Count(p => !p.IsOptional) <= words.Length - 1)
                ?? throw new ArgumentException("No public method " + args + " on " + componentName);
            var parameters = method.GetParameters();
            var values = words.Length > 1 ? words[1].Split(' ') : new string[0];
            // Each argument is converted with the invariant culture, and missing ones take the
            // parameter default. For example, "SetVolume 0.5" calls SetVolume(0.5f).
            var callArgs = parameters.Select((p, i) => i < values.Length ? Convert.ChangeType(values[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
            method.Invoke(component, callArgs);
        }

        /// <summary>A GameObject by its path from a root, such as LoginOnlinePanel/loginButton or AvatarPanel/itemParent/AvatarItem(Clone)#2.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(r => r.name == names[0]) ?? throw new ArgumentException("No object " + names[0]);
            var t = root.transform;
            foreach (var name in names.Skip(1))
            {
                // Name#2 is the second child of that name.
                var parts = name.Split('#');
                // The index is 1-based and counts only direct children with that name. So
                // itemParent/AvatarItem(Clone)#2 skips one match and takes the next.
                int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                t = t.Cast<Transform>().Where(c => c.name == parts[0]).Skip(nth - 1).FirstOrDefault() ?? throw new ArgumentException("No object " + path);
            }
            return t.gameObject;
        }

        /// <summary>A pointer click: a button or toggle reacts only when it is shown and interactable.</summary>
        public static void Click(string path)
        {
            var go = Find(path);
            if (!go.activeInHierarchy) throw new InvalidOperationException(path + " is not shown");
            // Selecting first makes the object the EventSystem's current selection, which Show
            // marks as "(selected)".
            go.GetComponent<Selectable>()?.Select();
            // A button must also be interactable. A toggle is pressed without that check.
            if (go.GetComponent<Button>() is Button button && button != null) { if (!button.IsInteractable()) throw new InvalidOperationException(path + " is not interactable"); button.Press(); }
            else if (go.GetComponent<Toggle>() is Toggle toggle && toggle != null) toggle.Press();
            else throw new ArgumentException(path + " is neither a button nor a toggle");
        }

        /// <summary>A drag given as one line of two paths, whose names may hold spaces: split where both halves name shown objects.</summary>
        public static void Drag(string paths)
        {
            // Tries each space in turn until both halves name shown objects. For "P/item one
            // P/zone", the first space fails if "one P/zone" is unknown, and the second gives
            // "P/item one" and "P/zone".
            var cut = Enumerable.Range(0, paths.Length).FirstOrDefault(i => paths[i] == ' ' && IsShown(paths[..i]) && IsShown(paths[(i + 1)..]));
            // 0 is what FirstOrDefault returns when no space qualifies.
            if (cut == 0) throw new ArgumentException("No two shown objects in " + paths);
            Drag(paths[..cut], paths[(cut + 1)..]);
        }

        static bool IsShown(string path)
        {
            // Find signals a missing object with ArgumentException, which this turns into false.
            try { return Find(path).activeInHierarchy; }
            catch (ArgumentException) { return false; }
        }

        /// <summary>A pointer drag from one object onto another, with the events an EventSystem sends on the way.</summary>
        public static void Drag(string fromPath, string toPath)
        {
            GameObject from = Find(fromPath), to = Find(toPath);
            // The position is the target's, so handlers reading it see the drop point. Only
            // handlers on these two objects are called, in begin, drag, enter, drop, end order.
            var data = new PointerEventData { pointerDrag = from, dragging = true, position = to.transform.position };
            foreach (var handler in from.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
            foreach (var handler in from.GetComponents<IDragHandler>()) handler.OnDrag(data);
            foreach (var handler in to.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(data);
            foreach (var handler in to.GetComponents<IDropHandler>()) handler.OnDrop(data);
            data.dragging = false;
            foreach (var handler in from.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
        }

        public static void Type(string path, string text)
        {
            var go = Find(path);
            go.GetComponent<Selectable>()?.Select();
            // A TextMesh Pro field takes precedence. Otherwise, slider text is parsed as a float
            // with the invariant culture, and anything else must hold a legacy InputField.
            if (go.GetComponent<TMP_InputField>() is TMP_InputField tmp && tmp != null) tmp.text = text;
            else if (go.GetComponent<Slider>() is Slider slider && slider != null) slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            else go.GetComponent<InputField>().text = text;
        }

        /// <summary>The shown objects with something to read or press, by path, with their texts, toggles and sliders.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            // Roots without children are skipped.
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.activeSelf && r.transform.childCount > 0))
                Describe(root.transform, root.name, sb);
            return sb.ToString();
        }

        static void Describe(Transform t, string path, StringBuilder sb)
        {
            // An inactive object hides its whole subtree, matching what activeInHierarchy would
            // show.
            if (!t.gameObject.activeSelf) return;
            var details = new List<string>();
            foreach (var c in t.gameObject.GetComponents<Component>())
                switch (c)
                {
                    case TMP_InputField input: details.Add("input \"" + input.text + "\""); break;
                    // A label under a button is left out here because the button entry already
                    // prints it.
                    case TMP_Text text when !string.IsNullOrEmpty(text.text) && t.parent?.GetComponent<Button>() == null: details.Add("\"" + text.text + "\""); break;
                    case Button button: details.Add("button" + (button.interactable ? "" : " (disabled)") + " " + button.GetComponentInChildren<TMP_Text>()?.text); break;
                    case Toggle toggle: details.Add(toggle.isOn ? "toggle [x]" : "toggle [ ]"); break;
                    case Slider slider: details.Add("slider " + slider.value); break;
                    case Image image when image.sprite != null: details.Add("image " + image.sprite.name); break;
                }
            if (EventSystem.current.currentSelectedGameObject == t.gameObject) details.Add("(selected)");
            // A line reads like "LoginOnlinePanel/loginButton: button login". TrimEnd drops the
            // trailing space when a button has no label. Paths carry no #n index, so children with
            // the same name print the same path.
            if (details.Count > 0) sb.Append(path).Append(": ").Append(string.Join(" ", details).TrimEnd()).Append('\n');
            foreach (Transform child in t) Describe(child, path + "/" + child.name, sb);
        }
    }
}
