// The player's hands: the typed commands of the start program (click, rightclick, hover, press, key, wait, screen, quit),
// and the inspector's [Button] methods (inspect).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class Commands
    {
        // Runs one command, then frames until nothing is pending. False ends the program.
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "click":
                    GameObject target = Find(argument);
                    if (target == null) output.WriteLine($"no active object named '{argument}'");
                    else Click(target);
                    break;
                case "rightclick":
                    GameObject rightClicked = Find(argument);
                    if (rightClicked == null) output.WriteLine($"no active object named '{argument}'");
                    else RightClick(rightClicked);
                    break;
                case "hover":
                    GameObject hovered = Find(argument);
                    if (hovered == null) output.WriteLine($"no active object named '{argument}'");
                    else Hover(hovered);
                    break;
                case "press":
                    Rewired.ReInput.Press(argument);
                    break;
                case "key":
                    // Keys held together, modifiers first: "LeftControl+LeftShift+F4".
                    foreach (string name in argument.Split('+'))
                    {
                        if (Enum.TryParse(name, true, out KeyCode key)) Input.Press(key);
                        else output.WriteLine($"unknown key '{name}'");
                    }
                    break;
                case "inspect":
                    Inspect(argument, output);
                    break;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    output.Write(Screen());
                    return true;
                default:
                    output.WriteLine($"unknown command '{words[0]}' (click, rightclick, hover, press, key, inspect, wait, screen, quit)");
                    return true;
            }
            EngineHost.RunUntilIdle();
            return !EngineHost.QuitRequested;
        }

        // The inspector's part: "inspect <object or asset>.<Method>" runs a NaughtyAttributes [Button]
        // method of a scene object's component, or of a data asset (by name or path under data/).
        static void Inspect(string argument, TextWriter output)
        {
            int dot = argument.LastIndexOf('.');
            string targetName = dot > 0 ? argument.Substring(0, dot) : argument, methodName = argument.Substring(dot + 1);
            GameObject sceneObject = EngineHost.AllGameObjects(true).LastOrDefault(o => o.name == targetName || PathOf(o).EndsWith("/" + targetName));
            IEnumerable<object> targets = sceneObject != null ? sceneObject.GetComponents<Component>()
                : SceneKit.AssetPaths(typeof(ScriptableObject)).Where(p => p == targetName || Path.GetFileName(p) == targetName).Select(p => (object)Resources.Load(p, typeof(ScriptableObject)));
            foreach (object target in targets)
            {
                for (Type type = target.GetType(); type != null; type = type.BaseType)
                {
                    MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method == null || !method.IsDefined(typeof(ButtonAttribute))) continue;
                    try { method.Invoke(target, null); }
                    catch (TargetInvocationException ex) { output.WriteLine($"{argument}: {ex.InnerException.GetType().Name}: {ex.InnerException.Message}"); }
                    return;
                }
            }
            output.WriteLine($"no [Button] method '{argument}'");
        }

        // An active object by name, or by path "Parent/Child"; the last one made wins a tie, and
        // "Name#2" takes the second one made. Else the button or toggle whose label shows that text
        // (instances of one prefab share a name).
        public static GameObject Find(string nameOrPath)
        {
            int hash = nameOrPath.LastIndexOf('#');
            if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out int nth))
            {
                string name = nameOrPath.Substring(0, hash);
                return EngineHost.AllGameObjects(false).Where(o => Shown(o) && (o.name == name || PathOf(o).EndsWith("/" + name))).ElementAtOrDefault(nth - 1);
            }
            return EngineHost.AllGameObjects(false).LastOrDefault(o => Shown(o) && (o.name == nameOrPath || PathOf(o).EndsWith("/" + nameOrPath)))
                ?? EngineHost.AllGameObjects(false).LastOrDefault(o => Shown(o) && o.GetComponent<TMP_Text>() != null && o.GetComponent<TMP_Text>().text == nameOrPath && o.GetComponentInParent<Selectable>() != null)?.GetComponentInParent<Selectable>().gameObject;
        }

        // Active and under no disabled Canvas: a disabled Canvas draws nothing of its children,
        // and the UI ray-cast finds none of them.
        static bool Shown(GameObject o) => o.activeInHierarchy && o.GetComponentsInParent<Canvas>(true).All(c => c.enabled);

        // A pointer click as the EventSystem sends it, or a mouse click on a world object.
        public static void Click(GameObject target)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            Leave(target);
            bool handled = target.GetComponents<Component>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            if (!handled)
            {
                // A world object: the pointer goes over it (where the main camera shows it, and the
                // object the UI ray-cast finds) and the left button clicks there.
                EventSystem.PointerTarget = target;
                if (Camera.main != null) Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
                Input.PressMouse(0);
                target.SendMessage("OnMouseDown");
                target.SendMessage("OnMouseUp");
                target.SendMessage("OnMouseUpAsButton");
            }
        }

        // The right button over the object (e.g. a die in hand, whose faces it previews).
        public static void RightClick(GameObject target)
        {
            EventSystem.PointerTarget = target;
            if (Camera.main != null) Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
            Input.PressMouse(1);
        }

        static GameObject hoveredObject;

        // The pointer moves onto the object: pointer enter, or OnMouseEnter/OnMouseOver on a world
        // object; the object it was over gets pointer exit / OnMouseExit.
        public static void Hover(GameObject target)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            Leave(target);
            hoveredObject = target;
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
            target.SendMessage("OnMouseEnter");
            target.SendMessage("OnMouseOver");
        }

        // The pointer leaves the object it was over for another (a click elsewhere moves it too).
        static void Leave(GameObject next)
        {
            if (hoveredObject == null || hoveredObject == next) return;
            ExecuteEvents.Execute(hoveredObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
            hoveredObject.SendMessage("OnMouseExit");
            hoveredObject = null;
        }

        // The active objects of the scene, indented by depth, with their texts and values.
        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in EngineHost.AllGameObjects(false).Where(o => o.transform.parent == null && o.activeInHierarchy))
            {
                Describe(root.transform, 0, text);
            }
            return text.ToString();
        }

        static void Describe(Transform node, int depth, StringBuilder text)
        {
            if (!Shown(node.gameObject)) return;
            text.Append(' ', depth * 2).Append(node.name);
            TMP_Text label = node.GetComponent<TMP_Text>();
            // A world-space text is seen only from the front: turned towards the camera, which
            // looks along +Z (as a die's faces are, of which only the top one shows).
            bool seen = !(label is TextMeshPro) || Vector3.Dot(node.forward, Vector3.forward) > 0.5f;
            if (label != null && label.enabled && seen && !string.IsNullOrEmpty(label.text)) text.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
            Selectable selectable = node.GetComponent<Selectable>();
            if (selectable != null && !selectable.interactable) text.Append(" [disabled]");
            Image image = node.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) text.Append(" [").Append(image.sprite.name).Append(']');
            // A world sprite (a die face's icon), likewise seen only from the front.
            SpriteRenderer sprite = node.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null && Vector3.Dot(node.forward, Vector3.forward) > 0.5f) text.Append(" [").Append(sprite.sprite.name).Append(']');
            Toggle toggle = node.GetComponent<Toggle>();
            if (toggle != null) text.Append(toggle.isOn ? " [on]" : " [off]");
            Slider slider = node.GetComponent<Slider>();
            if (slider != null) text.Append(" [").Append(slider.value).Append(']');
            TMP_Dropdown dropdown = node.GetComponent<TMP_Dropdown>();
            if (dropdown != null && dropdown.options.Count > 0) text.Append(" [").Append(dropdown.options[Mathf.Clamp(dropdown.value, 0, dropdown.options.Count - 1)].text).Append(']');
            text.AppendLine();
            for (int i = 0; i < node.childCount; i++) Describe(node.GetChild(i), depth + 1, text);
        }

        static string PathOf(GameObject o)
        {
            string path = o.name;
            for (Transform t = o.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return "/" + path;
        }
    }
}
